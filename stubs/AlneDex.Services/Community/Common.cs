// Stand-in for the Community server's common service client (outside this project): it keeps
// the locations it is given in its own store.
using System;
using System.Collections.Concurrent;
using Fenlalio.CommonLibrary.MvcLib.STS;

namespace AlneDex.Services.Community.Contracts.Common
{
    public class LocationDataContract
    {
        public string UniqueIdentifier { get; set; }

        public string CompanyCode { get; set; }

        public string SelectedLocationCode { get; set; }
    }

    public class PartyDataContract
    {
        public string Name { get; set; }

        public string UniqueIdentifier { get; set; }

        public string CompanyCode { get; set; }
    }

    public class ContactDataContract
    {
        public string EmailAddress { get; set; }

        public string FaxNumber { get; set; }

        public string PhoneNumber { get; set; }

        public string MobilePhone { get; set; }

        public string CountryCode { get; set; }

        public string CountryNorm { get; set; }

        public string CountryVersion { get; set; }

        public string Province { get; set; }

        public string StreetAddress { get; set; }

        public string ZipCode { get; set; }
    }

    public class SaveLocationRequestMessage : RequestMessage
    {
        public SaveLocationRequestMessage(UserContext userContext) : base(userContext)
        {
        }

        public LocationDataContract LocationToUpdate { get; set; }
    }

    public class SaveLocationResponseMessage
    {
        public LocationDataContract UpdateLocation { get; set; }
    }

    public class CommonServiceClient : IDisposable
    {
        private static readonly ConcurrentDictionary<string, LocationDataContract> Locations = new ConcurrentDictionary<string, LocationDataContract>();

        /// <summary>
        /// Keeps the location and answers it with its new UniqueIdentifier.
        /// </summary>
        public SaveLocationResponseMessage SaveLocation(SaveLocationRequestMessage request)
        {
            var location = new LocationDataContract
            {
                UniqueIdentifier = Guid.NewGuid().ToString(),
                CompanyCode = request.LocationToUpdate.CompanyCode,
                SelectedLocationCode = request.LocationToUpdate.SelectedLocationCode
            };
            Locations[location.UniqueIdentifier] = location;
            return new SaveLocationResponseMessage { UpdateLocation = location };
        }

        public void Dispose()
        {
        }
    }
}
