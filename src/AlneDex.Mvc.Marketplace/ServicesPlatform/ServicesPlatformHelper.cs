using System;
using System.Collections.Generic;
using System.Linq;
using AlneDex.Entities.Marketplace.ProcedureProfile;
using AlneDex.Services.Community.Contracts.Tendering;
using AlneDex.Services.Marketplace.Contracts.ProcedureProfile;
using AlneDex.Services.ServicesPlatform;
using Fenlalio.CommonLibrary.MvcLib.STS;

namespace AlneDex.Mvc.Marketplace.ServicesPlatform
{
    /// <summary>
    /// What a company may do as a buyer on a portal, as the Services Platform and the Community
    /// tendering service tell it.
    /// </summary>
    public class ServicesPlatformHelper
    {
        public static ServicesPlatformHelper Instance { get; } = new ServicesPlatformHelper();

        /// <summary>
        /// Which of the company's catalogs count; by default the active ones.
        /// </summary>
        public Func<ProcedureProfileCatalogDataContract, bool> CatalogFilter { get; set; } = catalog => catalog.Active;

        /// <summary>
        /// Makes a catalog from its unique name; by default the catalog saved under that name.
        /// </summary>
        public Func<string, ProcedureProfileCatalog> CatalogFactory { get; set; } = ProcedureProfileCatalog.Repository.GetByUniqueName;

        public List<ProcedureProfileCatalog> ProcedureProfilesForCompanyAsBuyer(string companyCode, string portalCode)
        {
            CheckArgument(companyCode, nameof(companyCode));
            CheckArgument(portalCode, nameof(portalCode));
            using (var client = new ServicesPlatformClient())
            {
                var request = new GetProcedureProfileCatalogsRequestMessage(UserContext.CurrentUserContext) { CompanyCode = companyCode, PortalCode = portalCode };
                return client.GetProcedureProfileCatalogs(request).Where(CatalogFilter).Select(catalog => CatalogFactory(catalog.UniqueName)).ToList();
            }
        }

        public bool HasAccessToProcedureProfile(string companyCode, string portalCode, string procedureProfileCode)
        {
            CheckArgument(companyCode, nameof(companyCode));
            CheckArgument(portalCode, nameof(portalCode));
            CheckArgument(procedureProfileCode, "ProcedureProfileCode");
            return ProcedureProfilesForCompanyAsBuyer(companyCode, portalCode).Any(catalog => catalog.UniqueName == procedureProfileCode);
        }

        /// <summary>
        /// Whether the company may see the notice: it is on the portal and the company manages it,
        /// or allowSuppliers lets any company see it.
        /// </summary>
        public bool HasAccessToContractNotice(string companyCode, string portalCode, string contractNoticeUniqueIdentifier, out bool isManagingAuthority, bool allowSuppliers)
        {
            CheckArgument(companyCode, nameof(companyCode));
            CheckArgument(portalCode, nameof(portalCode));
            CheckArgument(contractNoticeUniqueIdentifier, "ContractNoticeUniqueIdentifier");
            using (var client = new TenderingServiceClient())
            {
                var request = new GetContractNoticeRequestMessage(UserContext.CurrentUserContext) { UniqueIdentifier = contractNoticeUniqueIdentifier };
                ContractNoticeDataContract contractNotice = client.GetContractNotice(request)
                    ?? throw new ArgumentException("No contract notice has that unique identifier.", "ContractNoticeUniqueIdentifier");
                isManagingAuthority = contractNotice.ManagingAuthorityCompanyCode == companyCode;
                return contractNotice.Market == portalCode && (isManagingAuthority || allowSuppliers);
            }
        }

        private static void CheckArgument(string value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }

            if (value.Length == 0)
            {
                throw new ArgumentException("The value is empty.", parameterName);
            }
        }
    }
}
