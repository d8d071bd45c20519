/*
 * A reply entity with a name, a description and its own unique identifier. It holds the unique
 * identifier of the request it answers, plus outline divisions and reply items.
 */
using AlneDex.Entities.Marketplace.TenderingSupport;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.Tendering
{
    public class ReplyData : BaseEntity
    {
        public static EntityRepository<ReplyData> Repository { get; } = new EntityRepository<ReplyData>();

        public string Name { get; set; }

        public string Description { get; set; }

        public string UniqueIdentifier { get; set; }

        public string RequestDataUniqueIdentifier { get; set; }

        /// <summary>
        /// Unlike BusinessItemOutlineContainer.Outlines, this has no initializer, so it is null
        /// until it is set.
        /// </summary>
        public EntityList<BusinessItemOutlineContainer> DataSheetDivisions { get; set; }

        public EntityList<BusinessItem> ReplyItems { get; set; }
    }
}
