/*
 * Builds in-memory outline trees and checks how ConvertIdentifiersToIndexPositions maps a parent
 * identifier and an outline identifier to a position. Outlines are linked by identifier strings: a
 * parent's FirstChildLine names its first child, and each outline's SiblingLine names the next
 * one. All outlines go into one flat node list in creation order, so each root is directly
 * followed by its children. Setup opens a business transaction context and teardown disposes it.
 * No TransactionScope is used here.
 */
using System;
using NUnit.Framework;
using AlneDex.Mvc.Marketplace.TenderingSupport.Models;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.MvcLib.TreeModel;

namespace AlneDex.Marketplace.Tests
{
    [TestFixture]
    public class BusinessItemOutlineContainerModelTests
    {
        [SetUp]
        public void BeforeTestMethod()
        {
            string transactionName = "BusinessItemOutlineContainerTests";
            var applicationInfo = new ApplicationInfo
            {
                ClientApplicationName = CommonSettings.ApplicationName,
                ClientApplicationDateTime = DateTime.UtcNow
            };

            var sessionInfo = new SessionInfo
            {
                ResponsibleUser = CommonSettings.SystemUserCode,
                LoggedCompanyCode = CommonSettings.SystemCompanyCode
            };

            new BusinessTransaction(transactionName, applicationInfo, sessionInfo, new ProcessInfo(),
                false);
        }

        [TearDown]
        public void AfterTestMethod()
        {
            // dispose o contexto da transação corrente
            BusinessTransaction.CurrentContext.Dispose();
        }

        /// <summary>
        /// Only Identifier is set; the FirstChildLine and SiblingLine links are filled in later by
        /// the builders.
        /// </summary>
        internal static BusinessItemOutlineModel CreateOutlineModel(string identifier)
        {
            var model = new BusinessItemOutlineModel();
            model.Identifier.Value = identifier;

            return model;
        }

        /// <summary>
        /// Appends numberChildrens outlines named parent identifier + "." + index; for parent "2"
        /// with 3 children this gives "2.0", "2.1" and "2.2". The first is recorded as the parent's
        /// FirstChildLine and each later one is linked from the previous SiblingLine. A value of
        /// zero or less adds nothing and leaves the parent unchanged.
        /// </summary>
        internal static void CreateChildOutlines(ref BusinessItemOutlineContainerModel container, BusinessItemOutlineModel parentOutline, int numberChildrens)
        {
            BusinessItemOutlineModel outline;
            BusinessItemOutlineModel siblingOutline = null;

            for (int i = 0; i < numberChildrens; i++)
            {
                outline = CreateOutlineModel(parentOutline.Identifier.Value + "." + i.ToString());

                if (siblingOutline != null)
                {
                    SetAsSibling(siblingOutline, outline);
                }
                else
                {
                    parentOutline.FirstChildLine.Value = outline.Identifier.Value;
                }

                // Added to the container's root node rather than under the parent node, so the
                // hierarchy exists only through the identifier links.
                container.Outlines.Value.AddChildNode(new BusinessItemOutlineModelValueNode(outline));

                siblingOutline = outline;
            }
        }

        /// <summary>
        /// Root identifiers are "0" up to rootLines minus one, and each root's children are
        /// inserted right after it. For (2, 2) the list order is 0, 0.0, 0.1, 1, 1.0, 1.1.
        /// </summary>
        internal static BusinessItemOutlineContainerModel CreateHierarchicalOutlineContainerModel(int rootLines, int numberChildrens)
        {
            var model = new BusinessItemOutlineContainerModel();
            // The root node must exist before any AddChildNode call.
            model.Outlines.Value = new NodeBase<BusinessItemOutlineModelValueNode>();

            BusinessItemOutlineModel outline;
            BusinessItemOutlineModel siblingOutline = null;

            for (int i = 0; i < rootLines; i++)
            {
                outline = CreateOutlineModel(i.ToString());

                if (siblingOutline != null)
                {
                    SetAsSibling(siblingOutline, outline);
                }
                else
                {
                    model.FirstChildLine.Value = outline.Identifier.Value;
                }

                model.Outlines.Value.AddChildNode(new BusinessItemOutlineModelValueNode(outline));

                if (numberChildrens > 0)
                {
                    CreateChildOutlines(ref model, outline, numberChildrens);
                }

                siblingOutline = outline;
            }

            return model;
        }

        /// <summary>
        /// The link goes one way only; outline2 gets no reference back to outline1.
        /// </summary>
        internal static void SetAsSibling(BusinessItemOutlineModel outline1, BusinessItemOutlineModel outline2)
        {
            outline1.SiblingLine.Value = outline2.Identifier.Value;
        }

        /// <summary>
        /// With five roots and an empty parent, an empty identifier gives 0 and root "k" gives k +
        /// 1. An unknown identifier such as "8" gives null.
        /// </summary>
        [Test]
        public void GetOutlineIndexTest1()
        {
            // Arrange
            BusinessItemOutlineContainerModel container = CreateHierarchicalOutlineContainerModel(5, 0);

            // Act
            int? outlineIndex = container.ConvertIdentifiersToIndexPositions("", "");

            //Assert
            Assert.AreEqual(0, outlineIndex);


            outlineIndex = container.ConvertIdentifiersToIndexPositions("", "0");

            Assert.AreEqual(1, outlineIndex);


            outlineIndex = container.ConvertIdentifiersToIndexPositions("", "1");

            Assert.AreEqual(2, outlineIndex);


            outlineIndex = container.ConvertIdentifiersToIndexPositions("", "2");

            Assert.AreEqual(3, outlineIndex);


            outlineIndex = container.ConvertIdentifiersToIndexPositions("", "3");

            Assert.AreEqual(4, outlineIndex);


            outlineIndex = container.ConvertIdentifiersToIndexPositions("", "4");

            Assert.AreEqual(5, outlineIndex);

            outlineIndex = container.ConvertIdentifiersToIndexPositions("", "8");

            Assert.IsNull(outlineIndex);
        }

        /// <summary>
        /// With children present and parent "2", child "2.k" gives k + 1. "2.7" lies beyond the
        /// five children and gives null. An empty identifier again gives 0.
        /// </summary>
        [Test]
        public void GetOutlineIndexTest2()
        {
            // Arrange
            BusinessItemOutlineContainerModel container = CreateHierarchicalOutlineContainerModel(5, 5);

            // Act
            int? outlineIndex = container.ConvertIdentifiersToIndexPositions("1", "");

            //Assert
            Assert.AreEqual(0, outlineIndex);


            outlineIndex = container.ConvertIdentifiersToIndexPositions("2", "2.0");

            Assert.AreEqual(1, outlineIndex);


            outlineIndex = container.ConvertIdentifiersToIndexPositions("2", "2.4");

            Assert.AreEqual(5, outlineIndex);


            outlineIndex = container.ConvertIdentifiersToIndexPositions("2", "2.7");

            Assert.IsNull(outlineIndex);
        }
    }
}
