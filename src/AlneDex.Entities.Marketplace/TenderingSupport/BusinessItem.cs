/*
 * A business item entity with an identifier, a PimId, a name and its lines. PimHelper builds one
 * from a question by copying the first three.
 */
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.TenderingSupport
{
    public class BusinessItem : BaseEntity
    {
        public string Identifier { get; set; }

        public string PimId { get; set; }

        public string Name { get; set; }

        public EntityList<BusinessItemLine> Lines { get; set; }
    }
}
