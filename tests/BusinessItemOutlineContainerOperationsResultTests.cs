/*
 * Builds trees of business item outlines inside containers, can save them, and checks how a
 * DataLineContainerOperationManager finds the line above another line after lines are removed.
 * Each test runs inside a business transaction context and a TransactionScope, both opened in
 * setup. Teardown disposes the scope without calling Complete, so any work enlisted in it is
 * rolled back. CreateContainer drives two CreateOutlinesHierarchy overloads. They lay out width
 * lines per level, name each child "{parent}.{index}", and link siblings, first children and
 * parents through DataLineOperationManager. CreateRequestData and CreateReplyData wrap several
 * such containers and can collect one business item per outline into a shared item list.
 */
#region

using System;
using System.Transactions;
using AlneDex.Entities.Marketplace.DataSheet;
using AlneDex.Entities.Marketplace.Helpers;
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
    public class BusinessItemOutlineContainerOperationsResultTests
    {
        #region Constants

        /// <summary>
        /// Prefixes joined with a dot to an identifier, so amendment "0" gets the procedure request
        /// identifier "ProcReqUID.0" and outline "0.1" gets the PIM id "BItmPimId.0.1".
        /// </summary>
        public const string REQUEST_DATA_UNIQUE_IDENTIFIER = "ReqDataUID";
        public const string REPLY_DATA_UNIQUE_IDENTIFIER = "RepDataUID";
        public const string REQUEST_UNIQUE_IDENTIFIER = "ReqUID";
        public const string REQUEST_AMENDMENT_DATA_UNIQUE_IDENTIFIER = "ReqAmendDataUID";
        public const string PROCEDURE_REQUEST_UNIQUE_IDENTIFIER = "ProcReqUID";
        public const string BUSINESS_ITEM_IDENTIFIER = "BItmUID";
        public const string BUSINESS_ITEM_PIM_ID = "BItmPimId";
        #endregion

        #region Properties

        /// <summary>
        /// Static and reassigned by each test that uses it, so it holds only the most recent test's
        /// container.
        /// </summary>
        internal static BusinessItemOutlineContainer Container;

        /// <summary>
        /// Opened in BeforeTestMethod and disposed in AfterTestMethod; it is never completed.
        /// </summary>
        internal TransactionScope Scope { get; set; }

        /// <summary>
        /// Rebuilt in each test by CreateDataLineContainerOperationsManager; its Results expose the
        /// lines removed by RemoveLine.
        /// </summary>
        internal DataLineContainerOperationManager<BusinessItemOutline> OperationManager { get; set; }
        #endregion

        #region Setup/Teardown

        [SetUp]
        public void BeforeTestMethod()
        {
            const string methodName = "BusinessItemOutlineContainerTests";
            // The new transaction is not kept in a field; AfterTestMethod disposes
            // BusinessTransaction.CurrentContext rather than a stored reference.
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
                },new ProcessInfo(), false);

            // Required joins an ambient transaction if one exists and otherwise starts a new one.
            Scope = new TransactionScope(TransactionScopeOption.Required, BaseEntity.DefaultTransactionOptions);
        }

        [TearDown]
        public void AfterTestMethod()
        {
            // The scope is disposed before the business transaction context, and because Complete
            // was never called its transaction is rolled back.
            Scope.Dispose();
            BusinessTransaction.CurrentContext.Dispose();
        }
        #endregion

        public void CreateDataLineContainerOperationsManager(IDataLineContainer<BusinessItemOutline> container)
        {
            OperationManager = new DataLineContainerOperationManager<BusinessItemOutline>(container);
        }

        /// <summary>
        /// Saves the amendment immediately; both identifiers carry the given suffix, so "0" yields
        /// "ReqAmendDataUID.0" and "ProcReqUID.0".
        /// </summary>
        public static RequestAmendment CreateRequestAmendment(string identifier)
        {
            var requestAmendment = new RequestAmendment
            {
                UniqueIdentifier = string.Format("{0}.{1}", REQUEST_AMENDMENT_DATA_UNIQUE_IDENTIFIER, identifier),
                ProcedureRequestUniqueIdentifier = string.Format("{0}.{1}", PROCEDURE_REQUEST_UNIQUE_IDENTIFIER, identifier),
                ProfileDocUniqueName = "PROFILE_DOC",
                BaseState = RequestAmendmentStateEnum.Sent,
                State = "STT"
            };

            RequestAmendment.Repository.Save(requestAmendment);
            return requestAmendment;
        }

        /// <summary>
        /// Builds the buyer-side question and returns what PimHelper.ConvertFromQuestionBuyerSide
        /// produces from it.
        /// </summary>
        private static BusinessItem CreateSinglePriceQuestion(string identifier)
        {
            var businessItem = new SinglePriceQuestion
            {
                Identifier = string.Format("{0}.{1}", BUSINESS_ITEM_IDENTIFIER, identifier),
                PimId = string.Format("{0}.{1}", BUSINESS_ITEM_PIM_ID, identifier),
                Name = "SinglePriceQuestion"
            };
            return PimHelper.ConvertFromQuestionBuyerSide(businessItem);
        }

        /// <summary>
        /// Called by both hierarchy builders once per outline whenever an item list is supplied.
        /// </summary>
        public static BusinessItem CreateBusinessItem(string identifier, BusinessItemPimTypeEnum itemType)
        {
            return CreateSinglePriceQuestion(identifier);
        }

        /// <summary>
        /// Identifier and Title are the same string; parent, sibling and child links are set
        /// afterwards by the hierarchy builders.
        /// </summary>
        public static BusinessItemOutline CreateOutline(string identifier)
        {
            var outline = new BusinessItemOutline
            {
                Identifier = identifier,
                Title = identifier
            };
            return outline;
        }

        /// <summary>
        /// Each of the numberContainers containers is named "CNTNR.{i}" and built with the same
        /// width and depth, but none is saved on its own. Only the reply data object is handed to
        /// the repository, and only when persistRequestData is true.
        /// </summary>
        public static ReplyData CreateReplyData(int numberContainers, int containersWidth, int containersDepth, bool persistRequestData = true, bool addBusinessItemsToOutlines = false,
            BusinessItemPimTypeEnum itemType = BusinessItemPimTypeEnum.SinglePriceQuestion)
        {
            var replyData = new ReplyData
            {
                Id = BaseEntity.GenerateRandomId(),
                Name = "ReqDataBLEntitiesTest",
                Description = "ReplyDescription",
                UniqueIdentifier = REPLY_DATA_UNIQUE_IDENTIFIER,
                RequestDataUniqueIdentifier = REQUEST_DATA_UNIQUE_IDENTIFIER,
                DataSheetDivisions = new EntityList<BusinessItemOutlineContainer>(),
                ReplyItems = new EntityList<BusinessItem>()
            };

            for (var i = 0; i < numberContainers; i++)
            {
                // Every container adds its items to the one ReplyItems list, and each container
                // numbers its outlines from "0", so item identifiers repeat when there is more
                // than one container.
                if (addBusinessItemsToOutlines)
                {
                    replyData.DataSheetDivisions.Add(CreateContainer(i.ToString(), containersWidth, containersDepth, replyData.ReplyItems, persistContainer: false, itemType: itemType));
                }
                else
                {
                    replyData.DataSheetDivisions.Add(CreateContainer(i.ToString(), containersWidth, containersDepth, persistContainer: false, itemType: itemType));
                }
            }


            if (persistRequestData)
            {
                ReplyData.Repository.Save(replyData);
            }

            return replyData;
        }

        /// <summary>
        /// Same construction as CreateReplyData, with items collected in RequestItems; one
        /// container of width 2 and depth 2 gives 2 + 4 = 6 items.
        /// </summary>
        public static RequestData CreateRequestData(int numberContainers, int containersWidth, int containersDepth, bool persistRequestData = true, bool addBusinessItemsToOutlines = false,
            BusinessItemPimTypeEnum itemType = BusinessItemPimTypeEnum.SinglePriceQuestion)
        {
            var requestData = new RequestData
            {
                Id = BaseEntity.GenerateRandomId(),
                Name = "ReqDataBLEntitiesTest",
                UniqueIdentifier = REQUEST_DATA_UNIQUE_IDENTIFIER,
                DataSheetDivisions = new EntityList<BusinessItemOutlineContainer>(),
                RequestItems = new EntityList<BusinessItem>()
            };

            for (var i = 0; i < numberContainers; i++)
            {
                if (addBusinessItemsToOutlines)
                {
                    requestData.DataSheetDivisions.Add(CreateContainer(i.ToString(), containersWidth, containersDepth, requestData.RequestItems, persistContainer: false, itemType: itemType));
                }
                else
                {
                    requestData.DataSheetDivisions.Add(CreateContainer(i.ToString(), containersWidth, containersDepth, persistContainer: false, itemType: itemType));
                }
            }


            if (persistRequestData)
            {
                RequestData.Repository.Save(requestData);
            }

            return requestData;
        }

        public static BusinessItemOutlineContainer CreateContainer(string identifier, int width, int depth, bool persistContainer = false,
            BusinessItemPimTypeEnum itemType = BusinessItemPimTypeEnum.SinglePriceQuestion)
        {
            // A null item list makes the hierarchy builders create outlines with no business
            // items.
            return CreateContainer(identifier, width, depth, null, persistContainer, itemType);
        }

        public static BusinessItemOutlineContainer CreateContainer(string identifier, int width, int depth, EntityList<BusinessItem> items, bool persistContainer = false,
            BusinessItemPimTypeEnum itemType = BusinessItemPimTypeEnum.SinglePriceQuestion)
        {
            // The container identifier is "CNTNR." plus the given identifier, but outline
            // identifiers start at "0" and do not include it.
            var container = new BusinessItemOutlineContainer
            {
                Identifier = string.Format("CNTNR.{0}", identifier),
                Outlines = new EntityList<BusinessItemOutline>()
            };
            CreateOutlinesHierarchy(container, width, depth, items, itemType);

            if (persistContainer)
            {
                BusinessItemOutlineContainer.Repository.Save(container);
            }
            return container;
        }

        /// <summary>
        /// Creates the top level of width lines numbered "0" to width-1 and hands each to the
        /// recursive overload with depth - 1. For depth ≥ 1 the total is width + width² + … +
        /// width^depth, so width 3 and depth 3 gives 3 + 9 + 27 = 39 lines. Depth 0 builds the same
        /// single level as depth 1, because the recursive overload adds children only while its
        /// depth is positive.
        /// </summary>
        private static void CreateOutlinesHierarchy(BusinessItemOutlineContainer container, int width, int depth,
            EntityList<BusinessItem> items, BusinessItemPimTypeEnum itemType = BusinessItemPimTypeEnum.SinglePriceQuestion)
        {
            if (container == null)
            {
                throw new ArgumentNullException("CreateOutlinesHierarchy : container must be set.");
            }

            // Width must be positive and depth non-negative; any other value throws before
            // anything is added to the container.
            if (width <= 0)
            {
                throw new ArgumentException("CreateOutlinesHierarchy : width must be greater than 0.");
            }

            if (depth < 0)
            {
                throw new ArgumentException("CreateOutlinesHierarchy : depth must be greater or equal than 0.");
            }

            BusinessItemOutline line;
            BusinessItemOutline lastSibiling = null;
            for (var i = 0; i < width; i++)
            {
                line = CreateOutline(i.ToString());

                if (items != null)
                {
                    var item = CreateBusinessItem(i.ToString(), itemType);
                    items.Add(item);
                    line.BusinessItem = item;
                }


                // The first top-level line becomes the container's FirstChildLine, and each later
                // line is chained after the previous one, whose SiblingLine then names it, as the
                // assertions on "0.1" and "0.2" show; top-level lines get no parent.
                if (lastSibiling != null)
                {
                    DataLineOperationManager.Instance.SetAsSiblingLine(lastSibiling, line);
                }
                else
                {
                    container.FirstChildLine = line.Identifier;
                }
                // Each line is added before its children are built, so Outlines ends up in
                // pre-order: "0", "0.0", "0.0.0" and so on.
                container.Outlines.Add(line);
                CreateOutlinesHierarchy(ref container, line, width, depth - 1, ref items, itemType);
                lastSibiling = line;
            }
        }

        /// <summary>
        /// Builds width children of ParentLine named "{parent}.{i}" and recurses on each one with
        /// one less depth; at depth 0 it adds nothing, which ends the recursion.
        /// </summary>
        private static void CreateOutlinesHierarchy(ref BusinessItemOutlineContainer container, BusinessItemOutline ParentLine, int width, int depth,
            ref EntityList<BusinessItem> items, BusinessItemPimTypeEnum itemType = BusinessItemPimTypeEnum.SinglePriceQuestion)
        {
            if (depth > 0)
            {
                BusinessItemOutline line;
                BusinessItemOutline lastSibiling = null;
                for (var i = 0; i < width; i++)
                {
                    line = CreateOutline(string.Format("{0}.{1}", ParentLine.Identifier, i.ToString()));

                    if (items != null)
                    {
                        var item = CreateBusinessItem(string.Format("{0}.{1}", ParentLine.Identifier, i.ToString()), itemType);
                        items.Add(item);
                        line.BusinessItem = item;
                    }

                    if (lastSibiling != null)
                    {
                        DataLineOperationManager.Instance.SetAsSiblingLine(lastSibiling, line);

                        // This runs after the line is chained to its previous sibling. It then
                        // gives the line its parent, as SetAsFirstChildLine does for the first
                        // child.
                        DataLineOperationManager.Instance.SetAsParentLine(line, ParentLine);
                    }
                    else
                    {
                        // The first child is registered on the parent as its FirstChildLine, which
                        // is the value later checked through GetLine("0").FirstChildLine.
                        DataLineOperationManager.Instance.SetAsFirstChildLine(ParentLine, line);
                    }

                    container.Outlines.Add(line);
                    CreateOutlinesHierarchy(ref container, line, width, depth - 1, ref items, itemType);
                    lastSibiling = line;
                }
            }
        }

        [Test]
        public void GetAboveLineTest1()
        {
            // Three saved levels of three lines each, so line "0" has children "0.0", "0.1" and
            // "0.2", and each of those has three children of its own.
            Container = CreateContainer("0", 3, 3, true);
            Container.FindLinesMode = LinesFindMode.UsingDataBase;

            CreateDataLineContainerOperationsManager(Container);

            // Before any removal, the line above "0.2" is its previous sibling "0.1", which points
            // to "0.2" and has parent "0".
            var result = OperationManager.GetAboveLine("0.2");
            Assert.IsNotNull(result);
            Assert.AreEqual("0.1", result.Identifier);
            Assert.AreEqual("0.2", result.SiblingLine);
            Assert.AreEqual("0", result.ParentLine);

            // Removing "0.1" with true counts four removed lines: "0.1" and its children "0.1.0",
            // "0.1.1" and "0.1.2".
            OperationManager.RemoveLine("0.1", true);

            Assert.IsNotNull(OperationManager.Results.RemovedLines);
            Assert.AreEqual(4, OperationManager.Results.RemovedLines.Count);

            // After the removal the chain is relinked, so "0.0" now sits above "0.2" and its
            // SiblingLine names "0.2".
            result = OperationManager.GetAboveLine("0.2");

            Assert.IsNotNull(result);
            Assert.AreEqual("0.0", result.Identifier);
            Assert.AreEqual("0.2", result.SiblingLine);
            Assert.AreEqual("0", result.ParentLine);

            var parentLine = OperationManager.GetLine("0");
            
            Assert.AreEqual("0", parentLine.Identifier);
            // The parent's first child stays the same because the removed line was not the first
            // child.
            Assert.AreEqual("0.0", parentLine.FirstChildLine);
        }

        [Test]
        public void GetAboveLineTest2()
        {
            // Five top-level lines with five children each make 30 lines, giving "0" the children
            // "0.0" to "0.4".
            Container = CreateContainer("0", 5, 2, true);
            Container.FindLinesMode = LinesFindMode.UsingDataBase;

            CreateDataLineContainerOperationsManager(Container);

            // Removing three consecutive middle siblings in one call has to join "0.0" directly to
            // "0.4".
            OperationManager.RemoveLines(new CustomList<string>() {"0.1", "0.2", "0.3"},true);
            
            var result = OperationManager.GetAboveLine("0.4");

            Assert.IsNotNull(result);
            Assert.AreEqual("0.0", result.Identifier);
            Assert.AreEqual("0.4", result.SiblingLine);
            Assert.AreEqual("0", result.ParentLine);

            var parentLine = OperationManager.GetLine("0");

            Assert.AreEqual("0", parentLine.Identifier);
            Assert.AreEqual("0.0", parentLine.FirstChildLine);

        }

        [Test]
        public void GetAboveLineTest3()
        {
            Container = CreateContainer("0", 5, 2, true);
            Container.FindLinesMode = LinesFindMode.UsingDataBase;

            CreateDataLineContainerOperationsManager(Container);

            // Removing the first two children leaves "0.2" at the head of the sibling chain.
            OperationManager.RemoveLines(new CustomList<string>() { "0.0", "0.1" }, true);

            var result = OperationManager.GetAboveLine("0.2");

            // A line with no previous sibling has no line above it, so the result is null rather
            // than the parent.
            Assert.IsNull(result);

            var parentLine = OperationManager.GetLine("0");

            Assert.AreEqual("0", parentLine.Identifier);
            // The parent's FirstChildLine moves to the first child that remains.
            Assert.AreEqual("0.2", parentLine.FirstChildLine);
        }

        [Test]
        public void GetAboveLineTest4()
        {
            Container = CreateContainer("0", 5, 2, true);
            Container.FindLinesMode = LinesFindMode.UsingDataBase;

            CreateDataLineContainerOperationsManager(Container);

            OperationManager.RemoveLines(new CustomList<string>() { "0.0", "0.1" }, true);

            // "0.3" is unaffected by the removals at the head of the chain and still finds "0.2"
            // above it.
            var result = OperationManager.GetAboveLine("0.3");

            Assert.IsNotNull(result);

            Assert.AreEqual("0.2",result.Identifier);
            Assert.AreEqual("0",result.ParentLine);
        }

        [Test]
        public void RequestReplyAndAmendmentAreReadBackById()
        {
            // Both records use one container of width 2 and depth 2 with items, and both are saved
            // because persistRequestData defaults to true.
            var requestData = CreateRequestData(1, 2, 2, addBusinessItemsToOutlines: true);
            var replyData = CreateReplyData(1, 2, 2, addBusinessItemsToOutlines: true);
            var requestAmendment = CreateRequestAmendment("0");

            var savedRequestData = RequestData.Repository.GetById(requestData.Id);
            // Two top-level outlines plus two children each give 6 items in the shared list.
            Assert.AreEqual(6, savedRequestData.RequestItems.Count);
            // Outline "0.1" is a child of "0", so its item was built with the identifier "0.1" and
            // the PimId "BItmPimId.0.1".
            Assert.AreEqual("BItmPimId.0.1", savedRequestData.DataSheetDivisions[0].Outlines.Find(line => line.Identifier == "0.1").BusinessItem.PimId);
            Assert.AreEqual(REQUEST_DATA_UNIQUE_IDENTIFIER, ReplyData.Repository.GetById(replyData.Id).RequestDataUniqueIdentifier);
            // CreateRequestAmendment("0") set the procedure request identifier to "ProcReqUID.0".
            Assert.AreEqual("ProcReqUID.0", RequestAmendment.Repository.GetById(requestAmendment.Id).ProcedureRequestUniqueIdentifier);
        }
    }
}
