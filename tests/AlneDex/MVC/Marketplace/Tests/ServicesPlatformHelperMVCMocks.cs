using AlneDex.Mvc.Marketplace.ServicesPlatform;

namespace AlneDex.MVC.Marketplace.Tests
{
    public partial class ServicesPlatformHelperMVC
    {
        /// <summary>
        /// Hands the helper a filter of the active catalogs and a factory that makes each catalog
        /// in memory; the catalogs themselves come through the Services Platform client.
        /// </summary>
        private static void CreateMocks()
        {
            catalogFilter = catalog => catalog.Active;
            catalogFactory = CreateProcedureProfileCatalog;
            ServicesPlatformHelper.Instance.CatalogFilter = catalogFilter;
            ServicesPlatformHelper.Instance.CatalogFactory = catalogFactory;
        }
    }
}
