/*
 * A procedure profile catalog entity with a unique name, a version and a state whose enum holds
 * only Active. Its repository looks catalogs up by unique name.
 */
using System.Linq;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.ProcedureProfile
{
    public enum ProcedureProfileCatalogStateEnum
    {
        Active
    }

    public class ProcedureProfileCatalogRepository : EntityRepository<ProcedureProfileCatalog>
    {
        /// <summary>
        /// The catalog saved under that unique name, or null.
        /// </summary>
        public ProcedureProfileCatalog GetByUniqueName(string uniqueName)
        {
            // If several catalogs share the name, whichever Where yields first is returned.
            return Where(catalog => catalog.UniqueName == uniqueName).FirstOrDefault();
        }
    }

    public class ProcedureProfileCatalog : BaseEntity
    {
        /// <summary>
        /// This shared repository backs ServicesPlatformHelper's default CatalogFactory.
        /// </summary>
        public static ProcedureProfileCatalogRepository Repository { get; } = new ProcedureProfileCatalogRepository();

        public string UniqueName { get; set; }

        public int CatalogVersion { get; set; }

        public ProcedureProfileCatalogStateEnum State { get; set; }
    }
}
