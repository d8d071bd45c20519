/*
 * Exercises the outline-line operation manager on one shared container. Each test adds, removes,
 * moves, appends or replaces outline lines. It then checks the links the manager writes (the
 * container's FirstChildLine, and each line's FirstChildLine, SiblingLine and ParentLine) and the
 * counts the manager keeps in Results. The container, the manager and thirteen outline objects are
 * static, and every test reuses them. SetUp therefore wipes their links and state before each
 * test, inside a new business transaction and TransactionScope that TearDown disposes. Many tests
 * first call another test to build a starting tree. Some save the container and build a new
 * manager, so that later operations meet lines that were already saved.
 */
using System;
using NUnit.Framework;
using AlneDex.Entities.Marketplace.TenderingSupport;
using Fenlalio.CommonLibrary.Common;
using AlneDex.Entities.Marketplace.DataSheet;
using AlneDex.Entities.Marketplace;
using System.Transactions;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Collections;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Marketplace.Tests
{
    /// <summary>
    /// Tests share static fields and rely on SetUp to reset them, so a test's starting tree is only
    /// what it builds itself or gets by calling another test method directly.
    /// </summary>
    [TestFixture]
    public class BusinessItemOutlineContainerTests
    {
        /// <summary>
        /// The scope is opened in SetUp and disposed in TearDown without Complete being called, so
        /// its transaction is not committed and any work enlisted in it is rolled back.
        /// </summary>
        internal TransactionScope Scope { get; set; }

        /// <summary>
        /// Rebuilt by SetUp for every test and again inside some tests. Its Results keep
        /// accumulating across calls on the same instance, which is why NewLines counts climb 1, 2,
        /// 3, 4 within a test.
        /// </summary>
        private static DataLineContainerOperationManager<BusinessItemOutline> OperationsManager = null;
        /// <summary>
        /// Created once by the first SetUp and then reset in place by ClearContainer. Only the
        /// AppendContainer tests replace it mid-test, through CreateContainer.
        /// </summary>
        private static BusinessItemOutlineContainer Container = null;

        /// <summary>
        /// The thirteen outlines are built once by the static initializer and shared by every test.
        /// Their links survive from one test to the next unless ClearDataLines wipes them.
        /// </summary>
        private static BusinessItemOutline outline1 = BusinessItemOutlineTests.CreateNewOutline("1");
        private static BusinessItemOutline outline2 = BusinessItemOutlineTests.CreateNewOutline("2");
        private static BusinessItemOutline outline3 = BusinessItemOutlineTests.CreateNewOutline("3");
        private static BusinessItemOutline outline4 = BusinessItemOutlineTests.CreateNewOutline("4");
        private static BusinessItemOutline outline5 = BusinessItemOutlineTests.CreateNewOutline("5");
        private static BusinessItemOutline outline6 = BusinessItemOutlineTests.CreateNewOutline("6");
        private static BusinessItemOutline outline7 = BusinessItemOutlineTests.CreateNewOutline("7");
        private static BusinessItemOutline outline8 = BusinessItemOutlineTests.CreateNewOutline("8");
        private static BusinessItemOutline outline9 = BusinessItemOutlineTests.CreateNewOutline("9");
        private static BusinessItemOutline outline10 = BusinessItemOutlineTests.CreateNewOutline("10");
        private static BusinessItemOutline outline11 = BusinessItemOutlineTests.CreateNewOutline("11");
        private static BusinessItemOutline outline12 = BusinessItemOutlineTests.CreateNewOutline("12");
        private static BusinessItemOutline outline13 = BusinessItemOutlineTests.CreateNewOutline("13");

        /// <summary>
        /// The steps run in a fixed order. The transaction context comes first, then the scope,
        /// then the container and line resets, and the manager last. The manager captures the
        /// Container reference it is given, so building it before CreateContainer would leave it
        /// pointing at the old object.
        /// </summary>
        [SetUp]
        public void BeforeTestMethod()
        {
            // The new object is not stored. TearDown reaches the transaction only through
            // BusinessTransaction.CurrentContext.
            new BusinessTransaction("BusinessItemOutlineContainerTests",
                new ApplicationInfo { ClientApplicationName = CommonSettings.ApplicationName, ClientApplicationDateTime = DateTime.UtcNow },
                            new SessionInfo { ResponsibleUser = CommonSettings.SystemUserCode, LoggedCompanyCode = CommonSettings.SystemCompanyCode },
                            new ProcessInfo());

            // Required joins an ambient transaction if one exists, or else starts one, using the
            // options BaseEntity supplies.
            this.Scope = new TransactionScope(TransactionScopeOption.Required, BaseEntity.DefaultTransactionOptions);

            // The first test in a run finds no container and builds one. Every later test keeps
            // the same object and empties it instead.
            if (Container == null)
                CreateContainer();
            else
                ClearContainer();

            // Without this, links from the previous test would leak into the next one. For
            // example, outline2.SiblingLine could still name outline1 when a test asserts it is
            // empty.
            ClearDataLines();

            // A fresh manager per test means Results start empty, so the counts each test asserts
            // cover only its own operations.
            CreateOperationsManager();
        }

        [TearDown]
        public void AfterTestMethod()
        {
            // Disposal runs in the reverse order of SetUp: the scope opened second is closed
            // first, then the business transaction context.
            this.Scope.Dispose();
            BusinessTransaction.CurrentContext.Dispose();
        }

        /// <summary>
        /// Also called mid-test after a save. The new manager's Results then count only what
        /// follows. For example, AddOutlineTest4 expects 4 new lines and 1 changed line after the
        /// rebuild, not 13 new lines.
        /// </summary>
        internal static void CreateOperationsManager()
        {
            OperationsManager = new DataLineContainerOperationManager<BusinessItemOutline>(Container);
        }

        /// <summary>
        /// Replaces the static Container with a new object that has an empty outline list and
        /// DataSheet lookup. Any manager built earlier still refers to the previous object until
        /// CreateOperationsManager runs.
        /// </summary>
        internal static void CreateContainer()
        {
            Container = new BusinessItemOutlineContainer();
            Container.Outlines = new EntityList<BusinessItemOutline>();

            Container.FindLinesMode = LinesFindMode.DataSheet;
        }

        /// <summary>
        /// Resets the existing container object rather than replacing it, so references taken
        /// earlier in a run keep pointing at the same instance.
        /// </summary>
        internal static void ClearContainer()
        {
            // Several tests save the container, so it is marked new again before the next test
            // uses it.
            Container.MarkNew();
            // A new list drops every outline the earlier test put into the container.
            Container.Outlines = new EntityList<BusinessItemOutline>();
            // The head line of the earlier test's outline goes too, or the first line added here
            // would be chained to it.
            Container.FirstChildLine = null;

            // RemoveDataLinesTest5 and RemoveDataLinesTest6 switch this to DataSheetAndDatabase
            // through the manager, so it is set back here for every later test.
            Container.FindLinesMode = LinesFindMode.DataSheet;
        }

        /// <summary>
        /// Wipes the sibling, child and parent pointers of all thirteen shared outlines, then marks
        /// each one new. Each test then starts from unlinked lines in the new state, which the
        /// NewLines counts the tests assert depend on.
        /// </summary>
        internal static void ClearDataLines()
        {
            DataLineOperationManager.Instance.ClearLinePointers(outline1);
            DataLineOperationManager.Instance.ClearLinePointers(outline2);
            DataLineOperationManager.Instance.ClearLinePointers(outline3);
            DataLineOperationManager.Instance.ClearLinePointers(outline4);
            DataLineOperationManager.Instance.ClearLinePointers(outline5);
            DataLineOperationManager.Instance.ClearLinePointers(outline6);
            DataLineOperationManager.Instance.ClearLinePointers(outline7);
            DataLineOperationManager.Instance.ClearLinePointers(outline8);
            DataLineOperationManager.Instance.ClearLinePointers(outline9);
            DataLineOperationManager.Instance.ClearLinePointers(outline10);
            DataLineOperationManager.Instance.ClearLinePointers(outline11);
            DataLineOperationManager.Instance.ClearLinePointers(outline12);
            DataLineOperationManager.Instance.ClearLinePointers(outline13);

            // Marking new comes after the pointers are cleared. Lines saved by an earlier test go
            // back to the new state before being linked again.
            outline1.MarkNew();
            outline2.MarkNew();
            outline3.MarkNew();
            outline4.MarkNew();
            outline5.MarkNew();
            outline6.MarkNew();
            outline7.MarkNew();
            outline8.MarkNew();
            outline9.MarkNew();
            outline10.MarkNew();
            outline11.MarkNew();
            outline12.MarkNew();
            outline13.MarkNew();
        }

        /// <summary>
        /// Adding without a parent puts each line at the head of the container's top-level chain,
        /// and the old head becomes its SiblingLine. After the four adds the chain reads outline4 →
        /// outline3 → outline2 → outline1. NewLines grows by one per add, and the container is
        /// flagged as changed each time its head moves.
        /// </summary>
        [Test]
        public void AddOutlineTest1()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            // Each line is also put into the container's DataLines right after it is linked.
            // AddOutlineTest7 makes the same calls without this step and expects the same links.
            Container.DataLines.Add(outline1);
            // The container stores the head line's Identifier, and a top-level line keeps an empty
            // ParentLine.
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.ParentLine));
            Assert.AreEqual(1, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline2);
            Container.DataLines.Add(outline2);
            Assert.AreEqual(outline2.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline2.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline2.ParentLine));
            Assert.AreEqual(2, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline3);
            Container.DataLines.Add(outline3);
            Assert.AreEqual(outline3.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline2.Identifier, outline3.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline3.ParentLine));
            Assert.AreEqual(3, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline4);
            Container.DataLines.Add(outline4);
            Assert.AreEqual(outline4.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline3.Identifier, outline4.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline4.ParentLine));
            Assert.AreEqual(4, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// The second argument names a parent. Each child goes to the front of that parent's child
        /// chain, and the parent's FirstChildLine follows the newest child. The end result is
        /// outline1 with children outline4 → outline3 → outline2, and outline1 alone at the top.
        /// </summary>
        [Test]
        public void AddOutlineTest2()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            Container.DataLines.Add(outline1);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.ParentLine));
            Assert.AreEqual(1, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            // The first child under outline1 gets outline1 as its ParentLine and no sibling, since
            // outline1 had no children yet.
            OperationsManager.AddAtFirstPosition(outline2, outline1);
            Container.DataLines.Add(outline2);
            Assert.AreEqual(outline1.Identifier, outline2.ParentLine);
            Assert.AreEqual(outline2.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(2, OperationsManager.Results.NewLines.Count);

            OperationsManager.AddAtFirstPosition(outline3, outline1);
            Container.DataLines.Add(outline3);
            Assert.AreEqual(outline1.Identifier, outline3.ParentLine);
            Assert.AreEqual(outline2.Identifier, outline3.SiblingLine);
            Assert.AreEqual(outline3.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(3, OperationsManager.Results.NewLines.Count);

            OperationsManager.AddAtFirstPosition(outline4, outline1);
            Container.DataLines.Add(outline4);
            Assert.AreEqual(outline1.Identifier, outline4.ParentLine);
            Assert.AreEqual(outline3.Identifier, outline4.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(4, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// Same steps as AddOutlineTest2, plus checks showing that ContainerHasChanges stays true
        /// through the child adds. The flag was set when outline1 became the container's head and
        /// is not cleared by later adds under outline1.
        /// </summary>
        [Test]
        public void AddOutlineTest3()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            Container.DataLines.Add(outline1);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.ParentLine));
            Assert.AreEqual(1, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline2, outline1);
            Container.DataLines.Add(outline2);
            Assert.AreEqual(outline1.Identifier, outline2.ParentLine);
            Assert.AreEqual(outline2.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(2, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline3, outline1);
            Container.DataLines.Add(outline3);
            Assert.AreEqual(outline1.Identifier, outline3.ParentLine);
            Assert.AreEqual(outline2.Identifier, outline3.SiblingLine);
            Assert.AreEqual(outline3.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(3, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline4, outline1);
            Container.DataLines.Add(outline4);
            Assert.AreEqual(outline1.Identifier, outline4.ParentLine);
            Assert.AreEqual(outline3.Identifier, outline4.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(4, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// Nine top-level adds give the chain outline9 → … → outline1, with outline1 as the tail
        /// holding an empty SiblingLine. The lines are then put in the container, which is saved,
        /// and a new manager adds four children under outline9. Those four are the only new lines,
        /// outline9 is the one changed line, and the container's head is untouched, so its flag
        /// stays false.
        /// </summary>
        [Test]
        public void AddOutlineTest4()
        {
            OperationsManager.AddAtFirstPosition(outline1);

            OperationsManager.AddAtFirstPosition(outline2);

            OperationsManager.AddAtFirstPosition(outline3);

            OperationsManager.AddAtFirstPosition(outline4);

            OperationsManager.AddAtFirstPosition(outline5);

            OperationsManager.AddAtFirstPosition(outline6);

            OperationsManager.AddAtFirstPosition(outline7);

            OperationsManager.AddAtFirstPosition(outline8);

            OperationsManager.AddAtFirstPosition(outline9);

            Assert.AreEqual(9, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            Assert.AreEqual(outline9.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline8.Identifier, outline9.SiblingLine);
            Assert.AreEqual(outline7.Identifier, outline8.SiblingLine);
            Assert.AreEqual(outline6.Identifier, outline7.SiblingLine);
            Assert.AreEqual(outline5.Identifier, outline6.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline5.SiblingLine);
            Assert.AreEqual(outline3.Identifier, outline4.SiblingLine);
            Assert.AreEqual(outline2.Identifier, outline3.SiblingLine);
            Assert.AreEqual(outline1.Identifier, outline2.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.SiblingLine));

            // NewLines is keyed, so its Values give the line objects that go into the container
            // before the save.
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);

            // After the save the nine lines are no longer part of any Results. The rebuilt manager
            // treats outline9 as an existing line whose link changes, not as a new one.
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);

            CreateOperationsManager();

            OperationsManager.AddAtFirstPosition(outline10, outline9);

            OperationsManager.AddAtFirstPosition(outline11, outline9);

            OperationsManager.AddAtFirstPosition(outline12, outline9);

            OperationsManager.AddAtFirstPosition(outline13, outline9);

            Assert.AreEqual(4, OperationsManager.Results.NewLines.Count);
            Assert.AreEqual(1, OperationsManager.Results.ChangedLines.Count);
            Assert.IsFalse(OperationsManager.Results.ContainerHasChanges);

            Assert.AreEqual(outline13.Identifier, outline9.FirstChildLine);
            Assert.AreEqual(outline12.Identifier, outline13.SiblingLine);
            Assert.AreEqual(outline11.Identifier, outline12.SiblingLine);
            Assert.AreEqual(outline10.Identifier, outline11.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline10.SiblingLine));
        }

        /// <summary>
        /// Same nine top-level adds and four children as AddOutlineTest4, but with no save in
        /// between. All thirteen lines stay in NewLines. outline9's new FirstChildLine is not
        /// counted as a change because outline9 is itself still new. The container flag set by the
        /// first adds stays true.
        /// </summary>
        [Test]
        public void AddOutlineTest5()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4);
            OperationsManager.AddAtFirstPosition(outline5);
            OperationsManager.AddAtFirstPosition(outline6);
            OperationsManager.AddAtFirstPosition(outline7);
            OperationsManager.AddAtFirstPosition(outline8);
            OperationsManager.AddAtFirstPosition(outline9);

            Assert.AreEqual(9, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            Assert.AreEqual(outline9.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline8.Identifier, outline9.SiblingLine);
            Assert.AreEqual(outline7.Identifier, outline8.SiblingLine);
            Assert.AreEqual(outline6.Identifier, outline7.SiblingLine);
            Assert.AreEqual(outline5.Identifier, outline6.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline5.SiblingLine);
            Assert.AreEqual(outline3.Identifier, outline4.SiblingLine);
            Assert.AreEqual(outline2.Identifier, outline3.SiblingLine);
            Assert.AreEqual(outline1.Identifier, outline2.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.SiblingLine));

            OperationsManager.AddAtFirstPosition(outline10, outline9);

            OperationsManager.AddAtFirstPosition(outline11, outline9);

            OperationsManager.AddAtFirstPosition(outline12, outline9);

            OperationsManager.AddAtFirstPosition(outline13, outline9);

            // Compare AddOutlineTest4: with the save and rebuild, the same four child adds gave 4
            // new lines and 1 changed line. Here they give 13 and 0.
            Assert.AreEqual(13, OperationsManager.Results.NewLines.Count);
            Assert.AreEqual(0, OperationsManager.Results.ChangedLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            Assert.AreEqual(outline13.Identifier, outline9.FirstChildLine);
            Assert.AreEqual(outline12.Identifier, outline13.SiblingLine);
            Assert.AreEqual(outline11.Identifier, outline12.SiblingLine);
            Assert.AreEqual(outline10.Identifier, outline11.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline10.SiblingLine));
        }

        /// <summary>
        /// Builds the tree that RemoveOutlineTest2 to RemoveOutlineTest4 start from: outline1 at
        /// the top, with children outline4 → outline3 → outline2. Unlike AddOutlineTest2, nothing
        /// is put into DataLines.
        /// </summary>
        [Test]
        public void AddOutlineTest6()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.ParentLine));
            Assert.AreEqual(1, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline2, outline1);
            Assert.AreEqual(outline1.Identifier, outline2.ParentLine);
            Assert.AreEqual(outline2.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(2, OperationsManager.Results.NewLines.Count);

            OperationsManager.AddAtFirstPosition(outline3, outline1);
            Assert.AreEqual(outline1.Identifier, outline3.ParentLine);
            Assert.AreEqual(outline2.Identifier, outline3.SiblingLine);
            Assert.AreEqual(outline3.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(3, OperationsManager.Results.NewLines.Count);

            OperationsManager.AddAtFirstPosition(outline4, outline1);
            Assert.AreEqual(outline1.Identifier, outline4.ParentLine);
            Assert.AreEqual(outline3.Identifier, outline4.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(4, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// Mirrors AddOutlineTest1 without the DataLines adds and gives the chain outline4 →
        /// outline3 → outline2 → outline1. RemoveDataLinesTest2 to RemoveDataLinesTest4 start from
        /// it.
        /// </summary>
        [Test]
        public void AddOutlineTest7()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.ParentLine));
            Assert.AreEqual(1, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline2);
            Assert.AreEqual(outline2.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline2.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline2.ParentLine));
            Assert.AreEqual(2, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline3);
            Assert.AreEqual(outline3.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline2.Identifier, outline3.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline3.ParentLine));
            Assert.AreEqual(3, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);

            OperationsManager.AddAtFirstPosition(outline4);
            Assert.AreEqual(outline4.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline3.Identifier, outline4.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline4.ParentLine));
            Assert.AreEqual(4, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// Adding at the last position links each line after the current tail, so the container's
        /// head stays outline1 and the chain reads outline1 → outline2 → outline3 → outline4, in
        /// call order. AddOutlineTest9 to AddOutlineTest11 build on this chain.
        /// </summary>
        [Test]
        public void AddOutlineTest8()
        {
            OperationsManager.AddAtLastPosition(outline1);
            OperationsManager.AddAtLastPosition(outline2);
            OperationsManager.AddAtLastPosition(outline3);
            OperationsManager.AddAtLastPosition(outline4);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline2.Identifier, outline1.SiblingLine);
            Assert.AreEqual(outline3.Identifier, outline2.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline3.SiblingLine);
        }

        /// <summary>
        /// Starting from outline1 → outline2 → outline3 → outline4, inserting below outline1 with
        /// no parent splices outline5 between outline1 and outline2. The rest of the chain and the
        /// head stay as they were.
        /// </summary>
        [Test]
        public void AddOutlineTest9()
        {
            AddOutlineTest8();
            // As these tests use it, the second argument is the line to follow and the third is
            // the parent.
            OperationsManager.AddAtBellowPosition(outline5, outline1, null);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline5.Identifier, outline1.SiblingLine);
            Assert.AreEqual(outline2.Identifier, outline5.SiblingLine);
            Assert.AreEqual(outline3.Identifier, outline2.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline3.SiblingLine);
        }

        /// <summary>
        /// Inserting above the head puts the new line first. The container's FirstChildLine moves
        /// to outline5, giving outline5 → outline1 → outline2 → outline3 → outline4.
        /// </summary>
        [Test]
        public void AddOutlineTest10()
        {
            AddOutlineTest8();
            OperationsManager.AddAtAbovePosition(outline5, outline1);
            Assert.AreEqual(outline5.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline5.SiblingLine);
            Assert.AreEqual(outline2.Identifier, outline1.SiblingLine);
            Assert.AreEqual(outline3.Identifier, outline2.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline3.SiblingLine);
        }

        /// <summary>
        /// A sequence of below-position inserts on the outline1 → outline2 → outline3 → outline4
        /// chain. With only a parent given, the line becomes that parent's first child. With only a
        /// sibling given, it follows that sibling and takes the sibling's parent. With neither, it
        /// goes to the top of the container. outline1 ends with children outline9 → outline5 →
        /// outline6 → outline8, and the top level reads outline7 → outline1 → outline2 → outline3 →
        /// outline4.
        /// </summary>
        [Test]
        public void AddOutlineTest11()
        {
            AddOutlineTest8();
            OperationsManager.AddAtBellowPosition(outline5, null, outline1);
            Assert.AreEqual(outline5.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline5.ParentLine);

            // No parent is passed, yet outline6 is expected to get outline1 as its ParentLine,
            // taken from outline5, the line it follows.
            OperationsManager.AddAtBellowPosition(outline6, outline5, null);
            Assert.AreEqual(outline6.Identifier, outline5.SiblingLine);
            Assert.AreEqual(outline1.Identifier, outline6.ParentLine);

            // Empty strings are handled like nulls here. With no line to follow and no parent,
            // outline7 goes ahead of the current head, outline1.
            OperationsManager.AddAtBellowPosition(outline7, string.Empty, string.Empty);
            Assert.AreEqual(outline7.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline7.SiblingLine);

            // Giving both a sibling and its own parent puts outline8 after outline6 within
            // outline1's children.
            OperationsManager.AddAtBellowPosition(outline8, outline6, outline1);
            Assert.AreEqual(outline8.Identifier, outline6.SiblingLine);
            Assert.AreEqual(outline1.Identifier, outline8.ParentLine);

            // With no line to follow, outline9 goes in front of outline1's current first child,
            // outline5.
            OperationsManager.AddAtBellowPosition(outline9, null, outline1);
            Assert.AreEqual(outline9.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline9.ParentLine);
            Assert.AreEqual(outline5.Identifier, outline9.SiblingLine);
        }

        /// <summary>
        /// Continues from AddOutlineTest11, where outline1's children are outline9 → outline5 →
        /// outline6 → outline8. Two first-position adds put outline10 and then outline11 at the
        /// front. A below-position insert with only a parent does the same for outline12, giving
        /// outline12 → outline11 → outline10 → outline9 → …
        /// </summary>
        [Test]
        public void AddOutlineTest12()
        {
            AddOutlineTest11();

            OperationsManager.AddAtFirstPosition(outline10, outline1);
            Assert.AreEqual(outline10.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(outline9.Identifier, outline10.SiblingLine);
            Assert.AreEqual(outline1.Identifier, outline10.ParentLine);

            OperationsManager.AddAtFirstPosition(outline11, outline1);
            Assert.AreEqual(outline11.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline11.ParentLine);
            Assert.AreEqual(outline10.Identifier, outline11.SiblingLine);

            // For a parent with children, a below-position insert with no line to follow gives the
            // same result as AddAtFirstPosition.
            OperationsManager.AddAtBellowPosition(outline12, null, outline1);
            Assert.AreEqual(outline12.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline12.ParentLine);
            Assert.AreEqual(outline11.Identifier, outline12.SiblingLine);
        }

        /// <summary>
        /// Starts from outline4 → outline3 → outline2 → outline1, all new. Each removal unlinks one
        /// line, moves it out of NewLines and into RemovedLines, and repairs the neighbour's link.
        /// The removals clear the tail's link first, then move the head, then leave the container
        /// empty. Counts go from 3 new and 1 removed to 0 new and 4 removed.
        /// </summary>
        [Test]
        public void RemoveOutlineTest1()
        {
            AddOutlineTest1();
            // outline1 is the tail, so removing it only clears outline2's SiblingLine.
            OperationsManager.RemoveLine(outline1);
            Assert.IsTrue(string.IsNullOrEmpty(outline2.SiblingLine));
            Assert.AreEqual(3, OperationsManager.Results.NewLines.Count);
            Assert.AreEqual(1, OperationsManager.Results.RemovedLines.Count);

            OperationsManager.RemoveLine(outline2);
            Assert.IsTrue(string.IsNullOrEmpty(outline3.SiblingLine));
            Assert.AreEqual(2, OperationsManager.Results.NewLines.Count);
            Assert.AreEqual(2, OperationsManager.Results.RemovedLines.Count);

            // outline4 is the head, so the container's FirstChildLine passes to its sibling,
            // outline3.
            OperationsManager.RemoveLine(outline4);
            Assert.AreEqual(outline3.Identifier, Container.FirstChildLine);
            Assert.AreEqual(1, OperationsManager.Results.NewLines.Count);
            Assert.AreEqual(3, OperationsManager.Results.RemovedLines.Count);

            // Removing the last line leaves the container with no head.
            OperationsManager.RemoveLine(outline3);
            Assert.IsTrue(string.IsNullOrEmpty(Container.FirstChildLine));
            Assert.AreEqual(0, OperationsManager.Results.NewLines.Count);
            Assert.AreEqual(4, OperationsManager.Results.RemovedLines.Count);
        }

        /// <summary>
        /// Starts from outline1 with children outline4 → outline3 → outline2. Removing the first
        /// child moves outline1's FirstChildLine to outline3, and the container's head stays
        /// outline1. One line is removed and three stay new.
        /// </summary>
        [Test]
        public void RemoveOutlineTest2()
        {
            AddOutlineTest6();
            OperationsManager.RemoveLine(outline4);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline3.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(1, OperationsManager.Results.RemovedLines.Count);
            Assert.AreEqual(3, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// Same removal as RemoveOutlineTest2, but after a save and a new manager. outline1 is now
        /// an existing line whose FirstChildLine changes, so it is the one changed line expected.
        /// </summary>
        [Test]
        public void RemoveOutlineTest3()
        {
            AddOutlineTest6();
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);
            CreateOperationsManager();

            OperationsManager.RemoveLine(outline4);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline3.Identifier, outline1.FirstChildLine);
            Assert.AreEqual(1, OperationsManager.Results.RemovedLines.Count);
            Assert.AreEqual(1, OperationsManager.Results.ChangedLines.Count);
        }

        /// <summary>
        /// Removing a parent takes its children with it. outline1 plus outline4, outline3 and
        /// outline2 make four removed lines, none stay new, and the container loses its only
        /// top-level line.
        /// </summary>
        [Test]
        public void RemoveOutlineTest4()
        {
            AddOutlineTest6();
            OperationsManager.RemoveLine(outline1);
            Assert.IsTrue(string.IsNullOrEmpty(Container.FirstChildLine));
            Assert.AreEqual(4, OperationsManager.Results.RemovedLines.Count);
            Assert.AreEqual(0, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// From AddOutlineTest5's tree, top level outline9 → … → outline1 with outline9's children
        /// outline13 → … → outline10. Removing outline9 takes its four children too, for 5 removed.
        /// 13 − 5 = 8 lines stay new, and the container's head passes to outline8.
        /// </summary>
        [Test]
        public void RemoveOutlineTest5()
        {
            AddOutlineTest5();
            OperationsManager.RemoveLine(outline9);
            Assert.AreEqual(outline8.Identifier, Container.FirstChildLine);
            Assert.AreEqual(5, OperationsManager.Results.RemovedLines.Count);
            Assert.AreEqual(8, OperationsManager.Results.NewLines.Count);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// Merges one container's chain into another. The first container gets outline4 → outline3
        /// → outline2 → outline1. A second one gets outline8 → outline7 → outline6 → outline5, and
        /// the first is then appended at its front. The result is outline4 → … → outline1 →
        /// outline8 → … → outline5, so outline1, the old tail, now links to outline8. The eight new
        /// lines are the four added directly plus the four appended.
        /// </summary>
        [Test]
        public void AppendContainerOutlineTest1()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4);

            // Keeps the first container before CreateContainer replaces the static field. The
            // append needs both containers at once.
            BusinessItemOutlineContainer cont1 = Container;
            cont1.DataLines.AddRange(OperationsManager.Results.NewLines.Values);

            // The manager is rebuilt right after the container is replaced, so the adds that
            // follow go to the new container, not to cont1.
            CreateContainer();
            CreateOperationsManager();

            OperationsManager.AddAtFirstPosition(outline5);
            OperationsManager.AddAtFirstPosition(outline6);
            OperationsManager.AddAtFirstPosition(outline7);
            OperationsManager.AddAtFirstPosition(outline8);

            OperationsManager.AppendAtFirstPosition(cont1);

            Assert.AreEqual(outline4.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline8.Identifier, outline1.SiblingLine);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
            Assert.AreEqual(8, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// Appends cont1's chain as the first children of outline6. outline6 had no children, so
        /// cont1's tail outline1 keeps an empty SiblingLine. The container's top level is
        /// untouched, so the flag stays false.
        /// </summary>
        [Test]
        public void AppendContainerOutlineTest2()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4);

            BusinessItemOutlineContainer cont1 = Container;
            cont1.DataLines.AddRange(OperationsManager.Results.NewLines.Values);

            CreateContainer();
            CreateOperationsManager();

            OperationsManager.AddAtFirstPosition(outline5);
            OperationsManager.AddAtFirstPosition(outline6);
            OperationsManager.AddAtFirstPosition(outline7);
            OperationsManager.AddAtFirstPosition(outline8);

            // The flag was already set by the four adds. Clearing it here lets the assertion show
            // whether the append itself changes the container.
            OperationsManager.Results.ContainerHasChanges = false;
            OperationsManager.AppendAtFirstPosition(cont1, outline6);

            Assert.AreEqual(outline4.Identifier, outline6.FirstChildLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.SiblingLine));
            Assert.IsFalse(OperationsManager.Results.ContainerHasChanges);
            Assert.AreEqual(8, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// Appending into an empty container makes cont1's chain the whole top level. The head
        /// becomes outline4, outline1 stays the tail, and the four appended lines are the only new
        /// ones.
        /// </summary>
        [Test]
        public void AppendContainerOutlineTest3()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4);

            BusinessItemOutlineContainer cont1 = Container;
            cont1.DataLines.AddRange(OperationsManager.Results.NewLines.Values);

            CreateContainer();
            CreateOperationsManager();

            OperationsManager.AppendAtFirstPosition(cont1);

            Assert.AreEqual(outline4.Identifier, Container.FirstChildLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.SiblingLine));
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
            Assert.AreEqual(4, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// Appends cont1's chain after outline5, the tail of outline8 → outline7 → outline6 →
        /// outline5. outline5 now links to outline4, and outline1 remains the tail with no sibling.
        /// The container's head does not move, so the cleared flag stays false.
        /// </summary>
        [Test]
        public void AppendContainerOutlineTest4()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4);

            BusinessItemOutlineContainer cont1 = Container;
            cont1.DataLines.AddRange(OperationsManager.Results.NewLines.Values);

            CreateContainer();
            CreateOperationsManager();

            OperationsManager.AddAtFirstPosition(outline5);
            OperationsManager.AddAtFirstPosition(outline6);
            OperationsManager.AddAtFirstPosition(outline7);
            OperationsManager.AddAtFirstPosition(outline8);

            OperationsManager.Results.ContainerHasChanges = false;
            OperationsManager.AppendAtBellowPosition(cont1, outline5, null);

            Assert.AreEqual(outline4.Identifier, outline5.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.SiblingLine));
            Assert.IsFalse(OperationsManager.Results.ContainerHasChanges);
            Assert.AreEqual(8, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// A below-position append with only a parent behaves like AppendContainerOutlineTest2.
        /// cont1's chain becomes outline6's children, and outline1 ends it.
        /// </summary>
        [Test]
        public void AppendContainerOutlineTest5()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4);

            BusinessItemOutlineContainer cont1 = Container;
            cont1.DataLines.AddRange(OperationsManager.Results.NewLines.Values);

            CreateContainer();
            CreateOperationsManager();

            OperationsManager.AddAtFirstPosition(outline5);
            OperationsManager.AddAtFirstPosition(outline6);
            OperationsManager.AddAtFirstPosition(outline7);
            OperationsManager.AddAtFirstPosition(outline8);

            OperationsManager.Results.ContainerHasChanges = false;
            OperationsManager.AppendAtBellowPosition(cont1, null, outline6);

            Assert.AreEqual(outline4.Identifier, outline6.FirstChildLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline1.SiblingLine));
            Assert.IsFalse(OperationsManager.Results.ContainerHasChanges);
            Assert.AreEqual(8, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// Appends after outline7 in the middle of the chain. The appended tail, outline1, takes
        /// over what followed outline7, giving outline8 → outline7 → outline4 → outline3 → outline2
        /// → outline1 → outline6 → outline5.
        /// </summary>
        [Test]
        public void AppendContainerOutlineTest6()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4);

            BusinessItemOutlineContainer cont1 = Container;
            cont1.DataLines.AddRange(OperationsManager.Results.NewLines.Values);

            CreateContainer();
            CreateOperationsManager();

            OperationsManager.AddAtFirstPosition(outline5);
            OperationsManager.AddAtFirstPosition(outline6);
            OperationsManager.AddAtFirstPosition(outline7);
            OperationsManager.AddAtFirstPosition(outline8);

            OperationsManager.Results.ContainerHasChanges = false;
            OperationsManager.AppendAtBellowPosition(cont1, outline7, null);

            Assert.AreEqual(outline4.Identifier, outline7.SiblingLine);
            Assert.AreEqual(outline6.Identifier, outline1.SiblingLine);
            Assert.AreEqual(8, OperationsManager.Results.NewLines.Count);
        }

        /// <summary>
        /// Starts from outline4 → outline3 → outline2 → outline1. Removing the two middle lines by
        /// identifier relinks outline4 straight to outline1, and two lines stay new.
        /// </summary>
        [Test]
        public void RemoveDataLinesTest1()
        {
            AddOutlineTest1();
            // RemoveLines takes line identifiers, not line objects.
            CustomList<string> lines = new CustomList<string>();
            lines.Add(outline2.Identifier);
            lines.Add(outline3.Identifier);

            OperationsManager.RemoveLines(lines);

            Assert.AreEqual(2, OperationsManager.Results.NewLines.Count);
            Assert.AreEqual(outline1.Identifier, outline4.SiblingLine);
        }

        /// <summary>
        /// Same removal as RemoveDataLinesTest1, after a save and a new manager. Only outline4's
        /// SiblingLine changes, so it is the single changed line, and the two removed lines are
        /// counted.
        /// </summary>
        [Test]
        public void RemoveDataLinesTest2()
        {
            AddOutlineTest7();
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);
            CreateOperationsManager();

            CustomList<string> lines = new CustomList<string>();
            lines.Add(outline2.Identifier);
            lines.Add(outline3.Identifier);

            OperationsManager.RemoveLines(lines);

            Assert.AreEqual(1, OperationsManager.Results.ChangedLines.Count);
            Assert.AreEqual(2, OperationsManager.Results.RemovedLines.Count);
            Assert.AreEqual(outline1.Identifier, outline4.SiblingLine);
        }

        /// <summary>
        /// After the save, removing outline2, outline3 and outline4 leaves outline1 alone. Since
        /// outline4 was the head, the container's FirstChildLine moves to outline1 and the
        /// container is flagged.
        /// </summary>
        [Test]
        public void RemoveDataLinesTest3()
        {
            AddOutlineTest7();
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);
            CreateOperationsManager();

            CustomList<string> lines = new CustomList<string>();
            lines.Add(outline2.Identifier);
            lines.Add(outline3.Identifier);
            lines.Add(outline4.Identifier);

            OperationsManager.RemoveLines(lines);

            Assert.AreEqual(3, OperationsManager.Results.RemovedLines.Count);
            Assert.AreEqual(outline1.Identifier, Container.FirstChildLine);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// Removing every top-level line, with the list in mixed order, empties the container and
        /// removes all four.
        /// </summary>
        [Test]
        public void RemoveDataLinesTest4()
        {
            AddOutlineTest7();
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);
            CreateOperationsManager();

            CustomList<string> lines = new CustomList<string>();
            lines.Add(outline2.Identifier); // ** the order doesn't important
            lines.Add(outline1.Identifier);
            lines.Add(outline3.Identifier);
            lines.Add(outline4.Identifier);

            OperationsManager.RemoveLines(lines);

            Assert.AreEqual(4, OperationsManager.Results.RemovedLines.Count);
            Assert.IsTrue(string.IsNullOrEmpty(Container.FirstChildLine));
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// Last-position adds build top level outline1 → outline2 → outline3 with three children
        /// each, in call order: outline1 has outline4..outline6, outline2 has outline7..outline9,
        /// and outline3 has outline10..outline12. After the save, removing outline1 and outline2
        /// takes their six children, for 8 removed lines. outline3 becomes the head. Its own links
        /// do not change, since it was already the tail and no removed line sat after it, so
        /// ChangedLines is empty.
        /// </summary>
        [Test]
        public void RemoveDataLinesTest5()
        {
            OperationsManager.AddAtLastPosition(outline1);
            OperationsManager.AddAtLastPosition(outline2);
            OperationsManager.AddAtLastPosition(outline3);
            OperationsManager.AddAtLastPosition(outline4, outline1);
            OperationsManager.AddAtLastPosition(outline5, outline1);
            OperationsManager.AddAtLastPosition(outline6, outline1);
            OperationsManager.AddAtLastPosition(outline7, outline2);
            OperationsManager.AddAtLastPosition(outline8, outline2);
            OperationsManager.AddAtLastPosition(outline9, outline2);
            OperationsManager.AddAtLastPosition(outline10, outline3);
            OperationsManager.AddAtLastPosition(outline11, outline3);
            OperationsManager.AddAtLastPosition(outline12, outline3);
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);
            CreateOperationsManager();

            // The mode is set through the manager's Container, which is the same object as the
            // static Container. ClearContainer puts it back to DataSheet for the next test.
            OperationsManager.Container.FindLinesMode = LinesFindMode.DataSheetAndDatabase;

            CustomList<string> lines = new CustomList<string>();
            lines.Add(outline1.Identifier);
            lines.Add(outline2.Identifier);

            OperationsManager.RemoveLines(lines);

            Assert.AreEqual(8, OperationsManager.Results.RemovedLines.Count);
            Assert.IsEmpty(OperationsManager.Results.ChangedLines);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
            Assert.AreEqual(outline3.Identifier, Container.FirstChildLine);
        }

        /// <summary>
        /// Same tree and removal as RemoveDataLinesTest5 with the identifiers listed in the other
        /// order. The same counts and head are expected.
        /// </summary>
        [Test]
        public void RemoveDataLinesTest6()
        {
            OperationsManager.AddAtLastPosition(outline1);
            OperationsManager.AddAtLastPosition(outline2);
            OperationsManager.AddAtLastPosition(outline3);
            OperationsManager.AddAtLastPosition(outline4, outline1);
            OperationsManager.AddAtLastPosition(outline5, outline1);
            OperationsManager.AddAtLastPosition(outline6, outline1);
            OperationsManager.AddAtLastPosition(outline7, outline2);
            OperationsManager.AddAtLastPosition(outline8, outline2);
            OperationsManager.AddAtLastPosition(outline9, outline2);
            OperationsManager.AddAtLastPosition(outline10, outline3);
            OperationsManager.AddAtLastPosition(outline11, outline3);
            OperationsManager.AddAtLastPosition(outline12, outline3);
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);
            CreateOperationsManager();

            OperationsManager.Container.FindLinesMode = LinesFindMode.DataSheetAndDatabase;

            CustomList<string> lines = new CustomList<string>();
            lines.Add(outline2.Identifier);
            lines.Add(outline1.Identifier);

            OperationsManager.RemoveLines(lines);

            Assert.AreEqual(8, OperationsManager.Results.RemovedLines.Count);
            Assert.IsEmpty(OperationsManager.Results.ChangedLines);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
            Assert.AreEqual(outline3.Identifier, Container.FirstChildLine);
        }

        /// <summary>
        /// From AddOutlineTest5's tree, moves the head outline9 to follow outline1, the tail of the
        /// top level. The container's head passes to outline8, and outline1 now links to outline9.
        /// </summary>
        [Test]
        public void MoveOutlineTest1()
        {
            AddOutlineTest5();
            OperationsManager.MoveLine(outline9, outline1, null);
            Assert.AreEqual(outline8.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline9.Identifier, outline1.SiblingLine);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// outline9's children start as outline13 → outline12 → outline11 → outline10. Moving
        /// outline10 to the first position under outline9 gives outline10 → outline13 → outline12 →
        /// outline11, so outline11 becomes the tail with an empty SiblingLine.
        /// </summary>
        [Test]
        public void MoveOutlineTest2()
        {
            AddOutlineTest5();
            OperationsManager.MoveLine(outline10, null, outline9);
            Assert.AreEqual(outline10.Identifier, outline9.FirstChildLine);
            Assert.AreEqual(outline13.Identifier, outline10.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline11.SiblingLine));
        }

        /// <summary>
        /// Same move as MoveOutlineTest2, but on saved lines with a new manager. Three existing
        /// lines change: outline9's FirstChildLine, outline10's SiblingLine and outline11's emptied
        /// SiblingLine.
        /// </summary>
        [Test]
        public void MoveOutlineTest3()
        {
            AddOutlineTest5();
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);
            CreateOperationsManager();

            OperationsManager.MoveLine(outline10, null, outline9);
            Assert.AreEqual(outline10.Identifier, outline9.FirstChildLine);
            Assert.AreEqual(outline13.Identifier, outline10.SiblingLine);
            Assert.IsTrue(string.IsNullOrEmpty(outline11.SiblingLine));
            Assert.AreEqual(3, OperationsManager.Results.ChangedLines.Count);
        }

        /// <summary>
        /// outline2 is already the head, so moving it to the first position with no parent leaves
        /// outline2 → outline1 as it was. The flag is already true from the adds.
        /// </summary>
        [Test]
        public void MoveOutlineTest4()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.MoveLine(outline2, null, null);
            Assert.AreEqual(outline2.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline2.SiblingLine);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// The same no-op move on saved lines with a new manager. The test still expects the move
        /// to set the container flag, although the head is outline2 before and after.
        /// </summary>
        [Test]
        public void MoveOutlineTest5()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            Container.DataLines.AddRange(OperationsManager.Results.NewLines.Values);
            BusinessItemOutlineContainerGenerated.Repository.Save(Container);
            CreateOperationsManager();

            OperationsManager.MoveLine(outline2, null, null);
            Assert.AreEqual(outline2.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline1.Identifier, outline2.SiblingLine);
            Assert.IsTrue(OperationsManager.Results.ContainerHasChanges);
        }

        /// <summary>
        /// In outline4 → outline3 → outline2 → outline1, outline5 takes outline3's place: outline4
        /// now links to outline5, and outline5 links on to outline2.
        /// </summary>
        [Test]
        public void ReplacementLineTest1()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4);

            OperationsManager.CreateReplacementLine(outline3, outline5);

            Assert.AreEqual(outline5.Identifier, outline4.SiblingLine);
            Assert.AreEqual(outline2.Identifier, outline5.SiblingLine);
        }

        /// <summary>
        /// The top level is outline3 → outline2 → outline1, and outline4 is outline2's child.
        /// Replacing outline2 with outline5 moves both its place in the chain and its child.
        /// outline5 gets outline4 as FirstChildLine, and outline4's ParentLine is rewritten to
        /// outline5.
        /// </summary>
        [Test]
        public void ReplacementLineTest2()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4, outline2);

            OperationsManager.CreateReplacementLine(outline2, outline5);

            Assert.AreEqual(outline5.Identifier, outline3.SiblingLine);
            Assert.AreEqual(outline1.Identifier, outline5.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline5.FirstChildLine);
            Assert.AreEqual(outline5.Identifier, outline4.ParentLine);
        }

        /// <summary>
        /// Replacing the only top-level line makes the replacement the container's head.
        /// </summary>
        [Test]
        public void ReplacementLineTest3()
        {
            OperationsManager.AddAtFirstPosition(outline1);

            OperationsManager.CreateReplacementLine(outline1, outline2);

            Assert.AreEqual(outline2.Identifier, Container.FirstChildLine);
        }

        /// <summary>
        /// Replacing the head, which has a child, gives the replacement all three links. It becomes
        /// the container's FirstChildLine, follows on to outline2 and takes outline4 as its child,
        /// and outline4 points back to it as its parent.
        /// </summary>
        [Test]
        public void ReplacementLineTest4()
        {
            OperationsManager.AddAtFirstPosition(outline1);
            OperationsManager.AddAtFirstPosition(outline2);
            OperationsManager.AddAtFirstPosition(outline3);
            OperationsManager.AddAtFirstPosition(outline4, outline3);

            OperationsManager.CreateReplacementLine(outline3, outline5);

            Assert.AreEqual(outline5.Identifier, Container.FirstChildLine);
            Assert.AreEqual(outline2.Identifier, outline5.SiblingLine);
            Assert.AreEqual(outline4.Identifier, outline5.FirstChildLine);
            Assert.AreEqual(outline5.Identifier, outline4.ParentLine);
        }
    }
}
