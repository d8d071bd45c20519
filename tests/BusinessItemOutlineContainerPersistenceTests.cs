/*
 * Checks against the entity store's database that an outline container is read back whole, and
 * that a cloned template gets a new id and new outline identifiers yet keeps its first-child and
 * parent links. Each test's transaction scope is never completed, so its writes are rolled back on
 * dispose.
 */
using System.Linq;
using AlneDex.Entities.Marketplace.DataSheet;
using AlneDex.Entities.Marketplace.TenderingSupport;
using Fenlalio.CommonLibrary.Entities;
using NUnit.Framework;

namespace AlneDex.Marketplace.Tests
{
    [TestFixture]
    public class BusinessItemOutlineContainerPersistenceTests
    {
        [Test]
        public void SavedContainerIsReadBackAndRolledBackWithItsScope()
        {
            long id;
            using (BaseEntity.CreateTransactionScope())
            {
                id = BusinessItemOutlineContainerTemplateCreation.CreateContainer(2, 5).Id;

                var saved = BusinessItemOutlineContainer.Repository.GetById(id);
                Assert.AreEqual("PIM.1", saved.Outlines[1].BusinessItem.PimId);
                Assert.AreEqual("Line.4", saved.Outlines[1].BusinessItem.Lines[4].Identifier);
            }

            // After the uncompleted scope is disposed the insert is rolled back, so no row with
            // this id remains.
            Assert.IsNull(BusinessItemOutlineContainer.Repository.GetById(id));
        }

        [Test]
        public void ClonedTemplateIsSavedBesideItsSource()
        {
            using (BaseEntity.CreateTransactionScope())
            {
                var template = BusinessItemOutlineContainerTemplateCreation.CreateContainer(2);
                template.FirstChildLine = template.Outlines[0].Identifier;
                // Makes outline 1 the first child of outline 0, the link the clone must carry over
                // to its new identifiers.
                DataLineOperationManager.Instance.SetAsFirstChildLine(template.Outlines[0], template.Outlines[1]);
                BusinessItemOutlineContainer.Repository.Save(template);

                var clone = template.CloneAndAssignNewIdentifiers();
                BusinessItemOutlineContainer.Repository.Save(clone);

                var savedTemplate = BusinessItemOutlineContainer.Repository.GetById(template.Id);
                var savedClone = BusinessItemOutlineContainer.Repository.GetById(clone.Id);
                Assert.AreNotEqual(savedTemplate.Id, savedClone.Id);
                CollectionAssert.IsEmpty(savedClone.Outlines.Select(line => line.Identifier).Intersect(savedTemplate.Outlines.Select(line => line.Identifier)));

                var first = savedClone.Outlines.Single(line => line.Identifier == savedClone.FirstChildLine);
                var child = savedClone.Outlines.Single(line => line.Identifier == first.FirstChildLine);
                Assert.AreEqual("1", child.Title);
                Assert.AreEqual(first.Identifier, child.ParentLine);
            }
        }
    }
}
