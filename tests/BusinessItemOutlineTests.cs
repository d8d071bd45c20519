/*
 * Tests that DataLineOperationManager links outline lines through their Identifier strings.
 * Parent, sibling and first-child links are stored as the other line's identifier and can be
 * cleared back to null or empty. Each test runs between a setup that opens a BusinessTransaction
 * for the system user and company and a teardown that disposes it.
 */
using System;
using AlneDex.Entities.Marketplace.DataSheet;
using AlneDex.Entities.Marketplace.TenderingSupport;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;
using NUnit.Framework;

namespace AlneDex.Marketplace.Tests
{
    [TestFixture]
    public class BusinessItemOutlineTests
    {
        /// <summary>
        /// Builds an unsaved outline with only Identifier set, because that is the value the link
        /// assertions compare against.
        /// </summary>
        internal static BusinessItemOutline CreateNewOutline(string identifier)
        {
            var outline = new BusinessItemOutline();
            outline.Identifier = identifier;
            return outline;
        }

        /// <summary>
        /// Same as the one-argument overload but also fixes Id, for callers that need a line with a
        /// known Id.
        /// </summary>
        internal static BusinessItemOutline CreateNewOutline(string identifier, long id)
        {
            var outline = new BusinessItemOutline();
            outline.Identifier = identifier;
            outline.Id = id;
            return outline;
        }

        [SetUp]
        public void BeforeTestMethod()
        {
            const string SOURCE = "BusinessItemOutlineTests";

            ApplicationInfo appInfo = new ApplicationInfo()
            {
                ClientApplicationName = CommonSettings.ApplicationName,
                ClientApplicationDateTime = DateTime.UtcNow,
            };

            // The new transaction is not kept here. AfterTestMethod disposes whatever
            // BusinessTransaction.CurrentContext holds, so setup and teardown run as a pair around
            // every test.
            new BusinessTransaction(SOURCE, appInfo, new SessionInfo()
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

        [Test]
        public void SetAsParentLineTest()
        {
            var parent = CreateNewOutline("1");
            var child = CreateNewOutline("2");

            // Argument order is child first, then parent; the parent's identifier is expected to
            // land in child.ParentLine.
            DataLineOperationManager.Instance.SetAsParentLine(child, parent);

            Assert.AreEqual(child.ParentLine, parent.Identifier);
        }

        [Test]
        public void SetAsSiblingLineTestAndClearNextSiblingLineTest()
        {
            var a = CreateNewOutline("1");
            var b = CreateNewOutline("2");

            // The first argument receives the link: a.SiblingLine must hold b's identifier, and
            // nothing is checked on b.
            DataLineOperationManager.Instance.SetAsSiblingLine(a, b);

            Assert.AreEqual(a.SiblingLine, b.Identifier);

            DataLineOperationManager.Instance.ClearSiblingLine(a);

            // Clearing may leave either null or an empty string, so the check accepts both.
            Assert.IsTrue(string.IsNullOrEmpty(a.SiblingLine));
        }

        [Test]
        public void SetAsFirstChildLineTestAndClearFirstChildLineTest()
        {
            var parentDataLine = CreateNewOutline("1");
            var childDataLine = CreateNewOutline("2");

            // Here the parent comes first and the child second, the reverse of SetAsParentLine.
            DataLineOperationManager.Instance.SetAsFirstChildLine(parentDataLine, childDataLine);

            Assert.AreEqual(parentDataLine.FirstChildLine, childDataLine.Identifier);

            DataLineOperationManager.Instance.ClearFirstChildLine(parentDataLine);

            Assert.IsTrue(string.IsNullOrEmpty(parentDataLine.FirstChildLine));
        }
    }
}
