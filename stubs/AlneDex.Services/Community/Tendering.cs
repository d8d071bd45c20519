// Stand-in for the Community server's tendering service client (outside this project): it keeps
// the contract notices published to it in its own store.
using System;
using System.Collections.Concurrent;
using AlneDex.Services.Community.Contracts.Common;
using Fenlalio.CommonLibrary.MvcLib.STS;

namespace AlneDex.Services.Community.Contracts.Tendering
{
    public class ContractNoticeDataContract
    {
        public string UniqueIdentifier { get; set; }

        public string RequestUniqueIdentifier { get; set; }

        public string RequestName { get; set; }

        public string RequestReference { get; set; }

        public string Description { get; set; }

        public string PPI { get; set; }

        public string BuyerDossierUniqueIdentifier { get; set; }

        public bool RequestForFrameworkAgreement { get; set; }

        public string BusinessOperationName { get; set; }

        public string LegalFrameWorkName { get; set; }

        public string LegalFrameWorkCode { get; set; }

        public string ProcedureProfileName { get; set; }

        public int ProcedureProfileVersion { get; set; }

        public string ProcedureProfileLabel { get; set; }

        public string MessageBoxBuyerDossierAddress { get; set; }

        public string MessageBoxRequestAddress { get; set; }

        public string TypeOfContractCode { get; set; }

        public string SubTypeOfContractCode { get; set; }

        public string Market { get; set; }

        public string AditionalInfo { get; set; }

        public string SupplierBusinessCardName { get; set; }

        public string ProcedureCurrencyCode { get; set; }

        public string ProcedureCountryCode { get; set; }

        public string ProcedureCountryNorm { get; set; }

        public string ProcedureCountryVersion { get; set; }

        public DateTime RequestStartDate { get; set; }

        public DateTime RequestOnlinePublishingDate { get; set; }

        public DateTime NationalOfficialPublishingDate { get; set; }

        public string NationalOfficialNoticeNumber { get; set; }

        public DateTime InternationalOfficialPublishingDate { get; set; }

        public DateTime DueDateForReceivingReplies { get; set; }

        public DateTime DueDateForReceivingClarifications { get; set; }

        public DateTime DueDateForReceivingObjections { get; set; }

        public DateTime OpeningRepliesDate { get; set; }

        public PartyDataContract ManagingAuthority { get; set; }

        public string ManagingAuthorityCompanyCode { get; set; }

        public ContactDataContract Contact { get; set; }
    }

    public class PublishContractRequestMessage : RequestMessage
    {
        public PublishContractRequestMessage(UserContext userContext) : base(userContext)
        {
        }

        public ContractNoticeDataContract ContractNotice { get; set; }

        public string SerializedLocation { get; set; }
    }

    public class GetContractNoticeRequestMessage : RequestMessage
    {
        public GetContractNoticeRequestMessage(UserContext userContext) : base(userContext)
        {
        }

        public string UniqueIdentifier { get; set; }
    }

    public class TenderingServiceClient : IDisposable
    {
        private static readonly ConcurrentDictionary<string, (ContractNoticeDataContract Notice, string SerializedLocation)> Notices =
            new ConcurrentDictionary<string, (ContractNoticeDataContract, string)>();

        public void PublishContract(PublishContractRequestMessage request)
        {
            Notices[request.ContractNotice.UniqueIdentifier] = (request.ContractNotice, request.SerializedLocation);
        }

        /// <summary>
        /// The published notice with that unique identifier, or null.
        /// </summary>
        public ContractNoticeDataContract GetContractNotice(GetContractNoticeRequestMessage request)
        {
            return Notices.TryGetValue(request.UniqueIdentifier, out var published) ? published.Notice : null;
        }

        public void Dispose()
        {
        }
    }
}
