// Stand-in for the Services Platform's client (outside this project): it answers the procedure
// profile catalogs of a company on a portal from ProcedureProfileCatalogs.xml beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using AlneDex.Services.Marketplace.Contracts.ProcedureProfile;
using Fenlalio.CommonLibrary.MvcLib.STS;

namespace AlneDex.Services.Marketplace.Contracts.ProcedureProfile
{
    public class ProcedureProfileCatalogDataContract
    {
        public string CompanyCode { get; set; }

        public string PortalCode { get; set; }

        public string UniqueName { get; set; }

        public int CatalogVersion { get; set; }

        public bool Active { get; set; }
    }

    public class GetProcedureProfileCatalogsRequestMessage : RequestMessage
    {
        public GetProcedureProfileCatalogsRequestMessage(UserContext userContext) : base(userContext)
        {
        }

        public string CompanyCode { get; set; }

        public string PortalCode { get; set; }
    }
}

namespace AlneDex.Services.ServicesPlatform
{
    public class ServicesPlatformClient : IDisposable
    {
        public List<ProcedureProfileCatalogDataContract> GetProcedureProfileCatalogs(GetProcedureProfileCatalogsRequestMessage request)
        {
            using (Stream data = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "ProcedureProfileCatalogs.xml")))
            {
                var catalogs = (List<ProcedureProfileCatalogDataContract>)new XmlSerializer(typeof(List<ProcedureProfileCatalogDataContract>)).Deserialize(data);
                return catalogs.Where(catalog => catalog.CompanyCode == request.CompanyCode && catalog.PortalCode == request.PortalCode).ToList();
            }
        }

        public void Dispose()
        {
        }
    }
}
