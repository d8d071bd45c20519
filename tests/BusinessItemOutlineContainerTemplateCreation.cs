/*
 * Builds marketplace test data and saves it. The data is outline containers that hold numbered
 * outlines, where each outline can be bound to a business item with a set number of lines. Each
 * test method runs inside a business transaction opened in setup under the system user and
 * company, and that transaction is disposed in teardown. The container builders call the outline
 * and item builders, and the item builder calls the line builder, so identifiers at every level
 * come from the loop index.
 */
namespace AlneDex.Marketplace.Tests
{
    using System;
    using Entities.Marketplace.TenderingSupport;
    using NUnit.Framework;
    using Fenlalio.CommonLibrary.BusinessTransactions;
    using Fenlalio.CommonLibrary.Common;
    using Fenlalio.CommonLibrary.Entities;

    [TestFixture]
    public class BusinessItemOutlineContainerTemplateCreation
    {
        /// <summary>
        /// Opens a business transaction for the system user and company before each test. The new
        /// object is not kept, because teardown reaches it only through
        /// BusinessTransaction.CurrentContext.
        /// </summary>
        [SetUp]
        public void BeforeTestMethod()
        {
            ApplicationInfo applicationInfo = new ApplicationInfo
            {
                ClientApplicationName = CommonSettings.ApplicationName,
                ClientApplicationDateTime = DateTime.UtcNow
            };

            new BusinessTransaction(
                "BusinessItemOutlineContainerTests",
                applicationInfo,
                new SessionInfo
                {
                    ResponsibleUser = CommonSettings.SystemUserCode,
                    LoggedCompanyCode = CommonSettings.SystemCompanyCode
                },
                new ProcessInfo(),
                false);
        }

        [TearDown]
        public void AfterTestMethod()
        {
            BusinessTransaction.CurrentContext.Dispose();
        }

        internal static BusinessItemLine CreateBusinessItemLine(string identifier)
        {
            var businessItemLine =
                new BusinessItemLine
                {
                    Identifier = $"Line.{identifier}",
                    ItemConfigurationUniqueName = "Code"
                };

            return businessItemLine;
        }

        internal static BusinessItem CreateBusinessItem(string pimId)
        {
            return CreateBusinessItem(pimId, null);
        }

        /// <summary>
        /// Lines is set only when numberLines has a value: null leaves it unset, and zero or a
        /// negative count gives an empty list. For example, ("3", 2) gives PimId "PIM.3",
        /// Identifier "Ident.3" and lines "Line.0" and "Line.1".
        /// </summary>
        internal static BusinessItem CreateBusinessItem(string pimId, int? numberLines)
        {
            var businessItem =
                new BusinessItem
                {
                    PimId = $"PIM.{pimId}",
                    Name = $"Name.{pimId}",
                    Identifier = $"Ident.{pimId}"
                };

            if (numberLines != null)
            {
                businessItem.Lines = new EntityList<BusinessItemLine>();
                for (int i = 0; i < numberLines; i++)
                {
                    businessItem.Lines.Add(CreateBusinessItemLine(i.ToString()));
                }
            }

            return businessItem;
        }

        internal static BusinessItemOutline CreateOutline(string title)
        {
            var businessItemOutline =
                new BusinessItemOutline
                {
                    Title = title,
                    Identifier = $"OUTL.{title}"
                };

            return businessItemOutline;
        }

        /// <summary>
        /// Outlines are titled by index, so a count of 2 gives titles "0" and "1" with identifiers
        /// "OUTL.0" and "OUTL.1". The container is saved only after all outlines are added.
        /// </summary>
        internal static BusinessItemOutlineContainer CreateContainer(int outlinesCount)
        {
            var container =
                new BusinessItemOutlineContainer
                {
                    Outlines = new EntityList<BusinessItemOutline>()
                };

            for (int i = 0; i < outlinesCount; i++)
            {
                container.Outlines.Add(CreateOutline(i.ToString()));
            }

            BusinessItemOutlineContainer.Repository.Save(container);

            return container;
        }

        /// <summary>
        /// Works like the single-argument builder, but each outline also gets a business item with
        /// the same index. linesPerItem is passed on unchanged, so null leaves the items without a
        /// line list.
        /// </summary>
        internal static BusinessItemOutlineContainer CreateContainer(int outlinesCount, int? linesPerItem)
        {
            var container =
                new BusinessItemOutlineContainer
                {
                    Outlines = new EntityList<BusinessItemOutline>()
                };

            for (int i = 0; i < outlinesCount; i++)
            {
                var businessItem = CreateBusinessItem(i.ToString(), linesPerItem);
                var outline = CreateOutline(i.ToString());
                outline.BusinessItem = businessItem;
                container.Outlines.Add(outline);
            }

            BusinessItemOutlineContainer.Repository.Save(container);

            return container;
        }

        public void CreateTemplate1()
        {
            CreateContainer(2);
        }

        public void CreateTemplate2()
        {
            CreateContainer(2);
        }

        public void CreateTemplate3()
        {
            // Saves a container of two outlines whose items have five lines each, named "Line.0"
            // to "Line.4".
            CreateContainer(2, 5);
        }
    }
}
