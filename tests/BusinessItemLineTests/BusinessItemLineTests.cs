/*
 * Runs each test inside a business transaction context and an ambient TransactionScope, both
 * opened in setup and disposed in teardown. Because the scope is disposed without Complete, any
 * transactional work a test does is rolled back. The only test is empty and is skipped by NUnit's
 * Ignore attribute.
 */
using NUnit.Framework;
using System;
using System.Transactions;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Marketplace.Tests.BusinessItemLineTests
{
    [TestFixture]
    public class BusinessItemLineTests
    {
        public TransactionScope Scope { get; set; }

        [SetUp]        
        protected virtual void BeforeTestMethod()
        {
            string transactionName = "BusinessItemLineTests";
            ApplicationInfo applicationInfo = new ApplicationInfo
            {
                ClientApplicationName = CommonSettings.ApplicationName,
                ClientApplicationDateTime = DateTime.UtcNow
            };

            SessionInfo sessionInfo = new SessionInfo
            {
                ResponsibleUser = CommonSettings.SystemUserCode,
                LoggedCompanyCode = CommonSettings.SystemCompanyCode
            };

            // The new instance is not kept; teardown reaches the context only through
            // BusinessTransaction.CurrentContext.
            new BusinessTransaction(transactionName, applicationInfo, sessionInfo, new ProcessInfo(), false);

            // Opened after the business context, so transactional work in a test enlists in this
            // ambient scope.
            this.Scope = new TransactionScope(TransactionScopeOption.Required, BaseEntity.DefaultTransactionOptions);
        }

        [TearDown]
        protected virtual void AfterTestMethod()
        {
            // Disposed before the business context, the reverse of setup order.
            this.Scope.Dispose();

            // dispose o contexto da transação corrente
            BusinessTransaction.CurrentContext.Dispose();
        }

        [Ignore(reason: "teste criado somente para executar em CI")]
        [Test]
        public void CreateBillingItemLineTest01()
        {
        }
    }
}
