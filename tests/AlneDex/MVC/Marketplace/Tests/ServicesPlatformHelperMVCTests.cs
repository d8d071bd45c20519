/*
 * Tests ServicesPlatformHelper against live services inside a rolled-back ambient transaction.
 * Before each test, setup opens a business context and a TransactionScope, then publishes a new
 * contract notice for the fixture company on the fixture market. Every test then checks the
 * helper's argument validation in a fixed order and its answers for known and unknown codes.
 * Teardown disposes the scope and then the business context. The published notice identifier is
 * kept in an instance field so the tests can look up the record that setup made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using LanlaTec.Common.Tests;
using Moq;
using AlneDex.Entities.Marketplace.ProcedureProfile;
using AlneDex.Entities.Marketplace.References;
using AlneDex.Mvc.Marketplace.ServicesPlatform;
using AlneDex.Services.Community.Contracts.Common;
using AlneDex.Services.Community.Contracts.Tendering;
using AlneDex.Services.Marketplace.Contracts.ProcedureProfile;
using NUnit.Framework;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.Entities;
using Fenlalio.CommonLibrary.Entities.Common;
using Fenlalio.CommonLibrary.MvcLib.STS;

namespace AlneDex.MVC.Marketplace.Tests
{
    /// <summary>
    /// Test cases for <see cref="ServicesPlatformHelper"/>
    /// </summary>
    [TestFixture]
    public partial class ServicesPlatformHelperMVC
    {

        #region Private Propterties
        /// <summary>
        /// Must match an existing company reference, because setup takes the first match for this
        /// code and fails when there is none.
        /// </summary>
        private static string CompanyCode = "testCompanyLda";
        /// <summary>
        /// Market the notice is published on, and the portal code the tests pass to the helper.
        /// </summary>
        private static string MarketCode = "GovPt";
        /// <summary>
        /// Procedure profile name given to the published notice, and the name that the access and
        /// catalog tests expect to find.
        /// </summary>
        private static string ProcedureProfileCode = "AjusteDireto";
        /// <summary>
        /// Set again in every setup from the notice counter, so each test works with the notice its
        /// own setup published.
        /// </summary>
        private string ContractNoticeRef;
        #endregion

        #region Properties

        /// <summary>
        /// Current or ambient business transaction.
        /// </summary>
        internal TransactionScope Scope { get; set; }

        #endregion

        #region Test Suite Setup / Teardown

        /// <summary>
        /// Runs before each test, so every test gets a fresh context, scope and notice. The order
        /// matters: the context and scope exist before CreateDataToTest writes anything, so that
        /// data falls inside the scope.
        /// </summary>
        [SetUp]
        public void BeforeTestMethod()
        {
            //initializes the context
            const string TRANSACTION_NAME = "ContractNoticeTests";
            // Marks the calling application and the current UTC time for the business transaction
            // below.
            var application = new ApplicationInfo
            {
                ClientApplicationName = CommonSettings.ApplicationName,
                ClientApplicationDateTime = DateTime.UtcNow
            };
            // The new transaction is not stored. Teardown reaches it through
            // BusinessTransaction.CurrentContext, so this test relies on construction making it
            // the current context. It runs as the system user and system company.
            new BusinessTransaction(TRANSACTION_NAME, application, new SessionInfo { ResponsibleUser = CommonSettings.SystemUserCode, LoggedCompanyCode = CommonSettings.SystemCompanyCode }, new ProcessInfo(), false);

            // inits the scope
            Scope = new TransactionScope(TransactionScopeOption.Required, BaseEntity.DefaultTransactionOptions);

            // Create the data to test
            CreateDataToTest();
        }

        /// <summary>
        /// Builds a contract notice managed by the fixture company, saves a location for that
        /// company, and publishes the notice with the location's identifier. Both service calls use
        /// the current user context, so they depend on the business transaction set up just before.
        /// </summary>
        private void CreateDataToTest()
        {
            // Taken from the counter instead of a constant, so every run publishes a notice under
            // a new identifier.
            ContractNoticeRef = Counter.NextValue(CounterName.ContractNoticeUniqueIdentifier);
            // First() throws when no company reference has the fixture company code, which stops
            // setup before any service call.
            var company = CompanyRef.Repository.GetCompanyRefsByCode(new List<string>() { CompanyCode }).First();

            // Most text fields carry a placeholder. The values the tests depend on are the
            // identifier, the procedure profile name, the market and the managing authority, which
            // is built from the looked-up company.
            var contractNotice = new ContractNoticeDataContract()
            {
                UniqueIdentifier = ContractNoticeRef,
                RequestUniqueIdentifier = Counter.NextValue(CounterName.RequestSentUniqueIdentifier),
                RequestName = "UnitTest",
                RequestReference = "UnitTest",
                Description = "UnitTest",
                PPI = "UnitTest",
                BuyerDossierUniqueIdentifier = "UnitTest",
                RequestForFrameworkAgreement = false,
                BusinessOperationName = "UnitTest",
                LegalFrameWorkName = "CCPTA",
                LegalFrameWorkCode = "CCPTA",
                ProcedureProfileName = ProcedureProfileCode,
                ProcedureProfileVersion = 1,
                ProcedureProfileLabel = "UnitTest",
                MessageBoxBuyerDossierAddress = "UnitTest",
                MessageBoxRequestAddress = "UnitTest",
                TypeOfContractCode = "UnitTest",
                SubTypeOfContractCode = "UnitTest",
                Market = MarketCode,
                AditionalInfo = "UnitTest",
                SupplierBusinessCardName = "UnitTest",
                ProcedureCurrencyCode = "EUR",
                ProcedureCountryCode = "PT",
                ProcedureCountryNorm = "ISO 3166",
                ProcedureCountryVersion = "2",
                RequestStartDate = DateTime.UtcNow,
                RequestOnlinePublishingDate = DateTime.UtcNow,
                NationalOfficialPublishingDate = DateTime.UtcNow,
                NationalOfficialNoticeNumber = "UnitTest",
                InternationalOfficialPublishingDate = DateTime.UtcNow,
                DueDateForReceivingReplies = DateTime.UtcNow,
                DueDateForReceivingClarifications = DateTime.UtcNow,
                DueDateForReceivingObjections = DateTime.UtcNow,
                OpeningRepliesDate = DateTime.UtcNow,

                ManagingAuthority = new PartyDataContract()
                {
                    Name = company.Name,
                    UniqueIdentifier = company.Code,
                    CompanyCode = company.Code,
                },
                ManagingAuthorityCompanyCode = company.Code,
                Contact = new ContactDataContract()
                {
                    EmailAddress = "UnitTest",
                    FaxNumber = "UnitTest",
                    PhoneNumber = "UnitTest",
                    MobilePhone = "UnitTest",
                    CountryCode = "PT",
                    CountryNorm = "ISO 3166",
                    CountryVersion = "2",
                    Province = "UnitTest",
                    StreetAddress = "UnitTest",
                    ZipCode = "UnitTest",
                },
            };

            // Create Location
            var location = new LocationDataContract()
            {
                CompanyCode = CompanyCode,
                SelectedLocationCode = "PT112"
            };

            // Holds only the identifier of the saved location, which is what the publish request
            // takes.
            string serializedLocation;
            using (var serviceSave = new CommonServiceClient())
            {
                // The saved location returned by the service replaces the local one, so its
                // identifier comes from the service.
                var responseSave = serviceSave.SaveLocation(new SaveLocationRequestMessage(UserContext.CurrentUserContext) { LocationToUpdate = location });

                // When the response is null, location becomes null and reading its identifier
                // below throws, so setup fails.
                if (responseSave != null)
                    location = responseSave.UpdateLocation;
                else
                    location = null;
            }

            // Package the info
            serializedLocation = location.UniqueIdentifier;

            // Publish it
            using (var client = new TenderingServiceClient())
            {
                // Sends the notice together with the saved location's identifier.
                var request = new PublishContractRequestMessage(UserContext.CurrentUserContext)
                {
                    ContractNotice = contractNotice,
                    SerializedLocation = serializedLocation,
                };

                // The response is not checked; if publishing did not succeed, the normal-case
                // tests fail later.
                client.PublishContract(request);
            }
        }

        /// <summary>
        /// Runs after each test. The scope is disposed without Complete, so work enlisted in the
        /// ambient transaction, including this test's data, rolls back. The business context is
        /// closed after the scope.
        /// </summary>
        [TearDown]
        public void AfterTestMethod()
        {
            //End context
            Scope.Dispose();
            // Closes the context created in setup, reached through the current-context accessor.
            BusinessTransaction.CurrentContext.Dispose();
        }

        #endregion

        #region Test Cases

        /// <summary>
        /// Tests <see cref="ServicesPlatformHelper.ProcedureProfilesForCompanyAsBuyer"/>
        /// </summary>
        [Test]
        public void ProcedureProfilesForCompanyAsBuyer()
        {
            // Setup
            string companyCode = null;
            // Both codes start null so the checks can be stepped through one argument at a time.
            string portalCode = null;
            // Called before every helper call in this test.
            CreateMocks();

            // Code Coverage
            ExceptionAssert.AssertNullArgumentException("companyCode", () => ServicesPlatformHelper.Instance.ProcedureProfilesForCompanyAsBuyer(companyCode, portalCode));
            // With the company set and the portal still null, the portal check must fail, which
            // shows the company is checked first.
            companyCode = CompanyCode;
            ExceptionAssert.AssertNullArgumentException("portalCode", () => ServicesPlatformHelper.Instance.ProcedureProfilesForCompanyAsBuyer(companyCode, portalCode));
            // Both codes become empty. The company error is expected, so empty values are also
            // checked company first.
            portalCode = companyCode = string.Empty;
            ExceptionAssert.AssertEmptyStringArgumentException("companyCode", () => ServicesPlatformHelper.Instance.ProcedureProfilesForCompanyAsBuyer(companyCode, portalCode));
            // Setting the company code again leaves only the empty portal code to fail.
            companyCode = CompanyCode;
            ExceptionAssert.AssertEmptyStringArgumentException("portalCode", () => ServicesPlatformHelper.Instance.ProcedureProfilesForCompanyAsBuyer(companyCode, portalCode));

            #region Normal Tests
            // With valid codes the helper returns exactly three catalogs for the fixture company
            // and market.
            portalCode = MarketCode;
            var result = ServicesPlatformHelper.Instance.ProcedureProfilesForCompanyAsBuyer(companyCode, portalCode);
            Assert.AreEqual(3, result.Count);
            // The catalog named after the published notice's profile must be among the three.
            var procedureProfileCatalog = result.FirstOrDefault(inList => inList.UniqueName == ProcedureProfileCode);
            Assert.IsNotNull(procedureProfileCatalog);
            #endregion
        }

        /// <summary>
        /// Tests <see cref="ServicesPlatformHelper.HasAccessToProcedureProfile"/>
        /// </summary>
        [Test]
        public void HasAccessToProcedureProfile()
        {
            // Setup
            string companyCode = null;
            // The same stepwise pattern as above, with a third argument whose error is expected
            // under the name ProcedureProfileCode.
            string portalCode = null;
            string procedureProfileCode = null;
            CreateMocks();

            // Code Coverage
            ExceptionAssert.AssertNullArgumentException("companyCode", () => ServicesPlatformHelper.Instance.HasAccessToProcedureProfile(companyCode, portalCode, procedureProfileCode));
            companyCode = CompanyCode;
            ExceptionAssert.AssertNullArgumentException("portalCode", () => ServicesPlatformHelper.Instance.HasAccessToProcedureProfile(companyCode, portalCode, procedureProfileCode));
            // With company and portal set, the still-null profile code must fail next.
            portalCode = MarketCode;
            ExceptionAssert.AssertNullArgumentException("ProcedureProfileCode", () => ServicesPlatformHelper.Instance.HasAccessToProcedureProfile(companyCode, portalCode, procedureProfileCode));

            // Empty-string checks follow the same company-then-portal order.
            portalCode = companyCode = string.Empty;
            ExceptionAssert.AssertEmptyStringArgumentException("companyCode", () => ServicesPlatformHelper.Instance.HasAccessToProcedureProfile(companyCode, portalCode, procedureProfileCode));
            companyCode = CompanyCode;
            ExceptionAssert.AssertEmptyStringArgumentException("portalCode", () => ServicesPlatformHelper.Instance.HasAccessToProcedureProfile(companyCode, portalCode, procedureProfileCode));
            // After the codes are valid again, the null profile code still produces a
            // null-argument error, not an empty-string one.
            portalCode = MarketCode;
            ExceptionAssert.AssertNullArgumentException("ProcedureProfileCode", () => ServicesPlatformHelper.Instance.HasAccessToProcedureProfile(companyCode, portalCode, procedureProfileCode));

            #region Normal Tests
            // The fixture's profile gives access, and an unknown profile name returns false
            // without an exception.
            procedureProfileCode = ProcedureProfileCode;
            Assert.AreEqual(true, ServicesPlatformHelper.Instance.HasAccessToProcedureProfile(companyCode, portalCode, procedureProfileCode));
            procedureProfileCode = "NotPresentInResource";
            Assert.AreEqual(false, ServicesPlatformHelper.Instance.HasAccessToProcedureProfile(companyCode, portalCode, procedureProfileCode));
            #endregion
        }

        /// <summary>
        /// Tests <see cref="ServicesPlatformHelper.HasAccessToContractNotice"/>
        /// </summary>
        [Test]
        public void HasAccessToContractNotice()
        {
            // Setup
            bool dummy;
            // The same stepwise pattern; the third argument's error is expected under the name
            // ContractNoticeUniqueIdentifier.
            string companyCode = null;
            string portalCode = null;
            // The out flag goes into dummy and is never checked here. The last argument is false
            // in every call.
            string contractNoticeCode = null;
            CreateMocks();

            // Code Coverage
            ExceptionAssert.AssertNullArgumentException("companyCode", () => ServicesPlatformHelper.Instance.HasAccessToContractNotice(companyCode, portalCode, contractNoticeCode, out dummy, false));
            companyCode = CompanyCode;
            ExceptionAssert.AssertNullArgumentException("portalCode", () => ServicesPlatformHelper.Instance.HasAccessToContractNotice(companyCode, portalCode, contractNoticeCode, out dummy, false));
            // Company and portal are valid, so the null notice identifier must fail next.
            portalCode = MarketCode;
            ExceptionAssert.AssertNullArgumentException("ContractNoticeUniqueIdentifier", () => ServicesPlatformHelper.Instance.HasAccessToContractNotice(companyCode, portalCode, contractNoticeCode, out dummy, false));

            // Empty codes fail company first, then portal.
            portalCode = companyCode = string.Empty;
            ExceptionAssert.AssertEmptyStringArgumentException("companyCode", () => ServicesPlatformHelper.Instance.HasAccessToContractNotice(companyCode, portalCode, contractNoticeCode, out dummy, false));
            companyCode = CompanyCode;
            ExceptionAssert.AssertEmptyStringArgumentException("portalCode", () => ServicesPlatformHelper.Instance.HasAccessToContractNotice(companyCode, portalCode, contractNoticeCode, out dummy, false));
            // The notice identifier is still null, so the null-argument error comes back.
            portalCode = MarketCode;
            ExceptionAssert.AssertNullArgumentException("ContractNoticeUniqueIdentifier", () => ServicesPlatformHelper.Instance.HasAccessToContractNotice(companyCode, portalCode, contractNoticeCode, out dummy, false));

            #region Normal Tests
            // The notice published in setup is accessible to its managing company on its market.
            contractNoticeCode = ContractNoticeRef;
            Assert.AreEqual(true, ServicesPlatformHelper.Instance.HasAccessToContractNotice(companyCode, portalCode, contractNoticeCode, out dummy, false));
            contractNoticeCode = "NotPresentInResource";
            // An unknown notice identifier throws ArgumentException instead of returning false,
            // which differs from HasAccessToProcedureProfile.
            Assert.Throws<ArgumentException>(() => ServicesPlatformHelper.Instance.HasAccessToContractNotice(companyCode, portalCode, contractNoticeCode, out dummy, false));
            #endregion
        }

        /// <summary>
        /// Uses the notice from setup with no CreateMocks call and checks how the last argument and
        /// the out flag behave.
        /// </summary>
        [Test]
        public void ContractNoticeOfAnotherCompanyNeedsAllowSuppliers()
        {
            // Reassigned by each call; each assertion reads the value from the call just before
            // it.
            bool isManagingAuthority;
            // A company that is not the managing authority is refused when the last argument is
            // false, and the out flag is false.
            Assert.IsFalse(ServicesPlatformHelper.Instance.HasAccessToContractNotice("otherCompany", MarketCode, ContractNoticeRef, out isManagingAuthority, false));
            Assert.IsFalse(isManagingAuthority);
            // The same company and notice are allowed when the last argument is true.
            Assert.IsTrue(ServicesPlatformHelper.Instance.HasAccessToContractNotice("otherCompany", MarketCode, ContractNoticeRef, out isManagingAuthority, true));
            // The managing company on a portal other than the notice's market is refused, yet the
            // out flag is true, so the flag reflects the company and not the portal.
            Assert.IsFalse(ServicesPlatformHelper.Instance.HasAccessToContractNotice(CompanyCode, "OtherPortal", ContractNoticeRef, out isManagingAuthority, true));
            Assert.IsTrue(isManagingAuthority);
        }

        /// <summary>
        /// Uses a new helper instance instead of Instance and no CreateMocks call, so the helper
        /// runs with its own filter and factory. The three catalog names must come back in exactly
        /// this order.
        /// </summary>
        [Test]
        public void DefaultFilterAndFactoryGiveTheSavedActiveCatalogs()
        {
            // Runs the helper with the fixture company and market.
            var result = new ServicesPlatformHelper().ProcedureProfilesForCompanyAsBuyer(CompanyCode, MarketCode);
            // CollectionAssert.AreEqual compares in order, so a different sort order also fails.
            CollectionAssert.AreEqual(new[] { "AjusteDireto", "ConcursoPublico", "ConsultaPrevia" }, result.Select(catalog => catalog.UniqueName));
        }

        #endregion

        #region Mocks

        /// <summary>
        /// A static predicate over catalog data contracts. Because it is static, a value set by one
        /// test stays in place for later tests in the same process.
        /// </summary>
        private static Func<ProcedureProfileCatalogDataContract, bool> catalogFilter;

        /// <summary>
        /// A static factory that builds a catalog from a string key; it is static for the same
        /// reason as the predicate above.
        /// </summary>
        private static Func<string, ProcedureProfileCatalog> catalogFactory;

        /// <summary>
        /// Ignores key. Every call returns an active version-1 catalog named with the fixture's
        /// procedure profile code.
        /// </summary>
        private static ProcedureProfileCatalog CreateProcedureProfileCatalog(string key)
        {
            // A new instance is made on each call, so callers never share one catalog object.
            return new ProcedureProfileCatalog
            {
                State = ProcedureProfileCatalogStateEnum.Active,
                CatalogVersion = 1,
                UniqueName = ProcedureProfileCode
            };
        }
        #endregion
    }
}
