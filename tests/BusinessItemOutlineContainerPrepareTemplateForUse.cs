/*
 * Opens a business transaction context before each method and disposes
 * BusinessTransaction.CurrentContext afterwards. No TransactionScope is opened here. Each method
 * saves a minimal request data record and builds a container through
 * BusinessItemOutlineContainerTemplateCreation.CreateContainer. The third method also clones that
 * container with CloneAndAssignNewIdentifiers and saves the clone.
 */
#region

using System;
using System.Transactions;
using AlneDex.Entities.Marketplace.Tendering;
using AlneDex.Entities.Marketplace.TenderingSupport;
using NUnit.Framework;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Collections;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.Entities;

#endregion //Using

namespace AlneDex.Marketplace.Tests
{
    [TestFixture]
    public class BusinessItemOutlineContainerPrepareTemplateForUse
    {
        [SetUp]
        public void BeforeTestMethod()
        {
            const string methodName = "BusinessItemOutlineContainerTests";
            new BusinessTransaction(methodName,
                new ApplicationInfo
                {
                    ClientApplicationName = CommonSettings.ApplicationName,
                    ClientApplicationDateTime = DateTime.UtcNow
                },
                new SessionInfo
                {
                    ResponsibleUser = CommonSettings.SystemUserCode,
                    LoggedCompanyCode = CommonSettings.SystemCompanyCode
                }, new ProcessInfo(), false);
        }

        [TearDown]
        public void AfterTestMethod()
        {
            BusinessTransaction.CurrentContext.Dispose();
        }

        /// <summary>
        /// Only Name and UniqueIdentifier are set. Unlike the request data in the operations
        /// fixture, it gets no Id here and has no data sheet divisions or request items.
        /// </summary>
        internal static RequestData CreateRequestData()
        {
            var requestData = new RequestData
            {
                Name = "ReqName",
                UniqueIdentifier = "ReqData"
            };

            return requestData;
        }

        public void PrepareTemplateForUse1()
        {
            var requestData = CreateRequestData();
            RequestData.Repository.Save(requestData);
            var container = BusinessItemOutlineContainerTemplateCreation.CreateContainer(2);
        }

        public void PrepareTemplateForUse2()
        {
            var requestData = CreateRequestData();
            RequestData.Repository.Save(requestData);
            var container = BusinessItemOutlineContainerTemplateCreation.CreateContainer(2);
        }

        public void PrepareTemplateForUse3()
        {
            var requestData = CreateRequestData();
            RequestData.Repository.Save(requestData);
            var container = BusinessItemOutlineContainerTemplateCreation.CreateContainer(2);
            // The clone, not the original container, is what gets saved to the repository.
            var clonedContainer = container.CloneAndAssignNewIdentifiers();
            BusinessItemOutlineContainer.Repository.Save(clonedContainer);
        }
    }
}
