/*
 * A request entity with a name, a unique identifier, outline divisions and requested items.
 * Neither list has an initializer, so both are null until assigned.
 */
using AlneDex.Entities.Marketplace.TenderingSupport;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.Tendering
{
    public class RequestData : BaseEntity
    {
        public static EntityRepository<RequestData> Repository { get; } = new EntityRepository<RequestData>();

        public string Name { get; set; }

        public string UniqueIdentifier { get; set; }

        public EntityList<BusinessItemOutlineContainer> DataSheetDivisions { get; set; }

        public EntityList<BusinessItem> RequestItems { get; set; }
    }
}
