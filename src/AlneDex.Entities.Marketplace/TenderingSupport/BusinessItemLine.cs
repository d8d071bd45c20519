/*
 * A line of a business item that holds an identifier and an item configuration unique name.
 */
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.TenderingSupport
{
    public class BusinessItemLine : BaseEntity
    {
        public string Identifier { get; set; }

        public string ItemConfigurationUniqueName { get; set; }
    }
}
