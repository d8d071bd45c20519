/*
 * Integration tests that persist BusinessUnit entities and check that each unit's user list is
 * mirrored as stored user keys. CreateBU saves ten user refs in its own business transaction and
 * copies their Ids into the unit's UsersIds. Each test then persists a unit, or a tree of units,
 * inside a BusinessTransactionWrapper. AssertBUKeys reads the keys back by the unit's
 * UniqueIdentifier and compares them with UsersIds position by position.
 */
using System;
using Moq;
using AlneDex.Entities.Marketplace.Businessunits;
using AlneDex.Entities.Marketplace.References;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.Entities;
using NUnit.Framework;

namespace AlneDex.Marketplace.Tests
{
    [TestFixture]
    public class BusinessUnitsTests
    {
        [Test]
        public void InsertSingleBU()
        {
            // The scope is opened before CreateBU runs, so the user refs it saves fall under the
            // same outer scope as the unit.
            using (BaseEntity.CreateTransactionScope())
            {
                BusinessUnit bu;
                var userRefs = CreateBU(out bu);

                using (var businessTransaction = new BusinessTransactionWrapper(
                    () =>
                    {
                        UserRefGenerated.Repository.Save(userRefs);
                        bu.Persist();
                        // After the first persist the unit lists ten users, so ten keys are
                        // expected.
                        AssertBUKeys(bu, 10);

                        // Dropping the first Id and persisting again checks that the stored keys
                        // follow the list. Nine keys must remain, and the key at index 0 must now
                        // match the user that was at index 1.
                        bu.UsersIds.RemoveAt(0);
                        bu.Persist();

                        AssertBUKeys(bu, 9);
                    },
                    nameof(InsertSingleBU),
                    new ApplicationInfo
                    {
                        ClientApplicationName = CommonSettings.ApplicationName,
                        ClientApplicationDateTime = DateTime.UtcNow
                    }, new SessionInfo
                    {
                        ResponsibleUser = CommonSettings.SystemUserCode,
                        LoggedCompanyCode = CommonSettings.SystemCompanyCode
                    }, new ProcessInfo()))
                {
                    businessTransaction.Execute();
                }
            }
        }

        [Test]
        public void InsertHierarchy()
        {
            // Like InsertSingleBU, the outer transaction scope wraps the whole test, so the users
            // and keys that it writes are rolled back.
            using (BaseEntity.CreateTransactionScope())
            {
                // Each of the six units gets its own ten users from CreateBU.
                BusinessUnit root = null, child = null, child2 = null, child3 = null, child4 = null, child5 = null;

                CreateBU(out root);
                CreateBU(out child);
                CreateBU(out child2);
                CreateBU(out child3);
                CreateBU(out child4);
                CreateBU(out child5);

                // The tree is root, then child, then child2, then child3, and child3 has two
                // children, child4 and child5.
                root.ChildBusinessUnits.Add(child);
                child.ChildBusinessUnits.Add(child2);
                child2.ChildBusinessUnits.Add(child3);
                child3.ChildBusinessUnits.Add(child4);
                child3.ChildBusinessUnits.Add(child5);

                using (var businessTransaction = new BusinessTransactionWrapper(
                    () =>
                    {
                        // Only the root is persisted here, and the later assertion checks only the
                        // root's keys, not those of its descendants.
                        root.Persist();
                    },
                    nameof(InsertHierarchy),
                    new ApplicationInfo
                    {
                        ClientApplicationName = CommonSettings.ApplicationName,
                        ClientApplicationDateTime = DateTime.UtcNow
                    }, new SessionInfo
                    {
                        ResponsibleUser = CommonSettings.SystemUserCode,
                        LoggedCompanyCode = CommonSettings.SystemCompanyCode
                    }, new ProcessInfo()))
                {
                    businessTransaction.Execute();
                }

                // Runs after the wrapper is disposed but still inside the outer scope.
                AssertBUKeys(root, 10);
            }
        }

        /// <summary>
        /// Requires both the unit's Id list and the keys stored under its UniqueIdentifier to have
        /// exactly userRefsCount entries.
        /// </summary>
        private static void AssertBUKeys(BusinessUnit bu, int userRefsCount)
        {
            var userKeys = UserKeyGenerated.Repository.GetUserKeys(bu.UniqueIdentifier);
            Assert.IsNotNull(userKeys);
            Assert.AreEqual(userRefsCount, bu.UsersIds.Count);
            Assert.AreEqual(userRefsCount, userKeys.Count);

            // Matching is positional: the i-th key must belong to the user whose Id sits at index
            // i, so the repository must return keys in UsersIds order.
            for (int i = 0; i < bu.UsersIds.Count; i++)
            {
                var userId = bu.UsersIds[i];
                var user = UserRefGenerated.Repository.GetById(userId);
                var userKey = userKeys[i];
                Assert.AreEqual(user.Code, userKey.UserCode);
                Assert.AreEqual(KeyTypeEnum.BusinessUnit, userKey.KeyType);
                Assert.AreEqual(bu.UniqueIdentifier, userKey.Key);
            }
        }

        /// <summary>
        /// Creates an unsaved unit named "1" and ten user refs from UserTests.CreateUserRef with
        /// indexes 0 to 9. It saves the refs in a separate business transaction and then appends
        /// their Ids to the unit. The refs are returned so a caller can save them again.
        /// </summary>
        private static EntityList<UserRef> CreateBU(out BusinessUnit bu)
        {
            bu = new BusinessUnit
            {
                Name = "1"
            };

            var userRefs = new EntityList<UserRef>();

            for (int i = 0; i < 10; i++)
            {
                userRefs.Add(UserTests.CreateUserRef(i));
            }

            using (var businessTransaction = new BusinessTransactionWrapper(
                () =>
                {
                    UserRefGenerated.Repository.Save(userRefs);
                },
                nameof(InsertSingleBU),
                new ApplicationInfo
                {
                    ClientApplicationName = CommonSettings.ApplicationName,
                    ClientApplicationDateTime = DateTime.UtcNow
                }, new SessionInfo
                {
                    ResponsibleUser = CommonSettings.SystemUserCode,
                    LoggedCompanyCode = CommonSettings.SystemCompanyCode
                }, new ProcessInfo()))
            {
                businessTransaction.Execute();
            }

            // The Ids are copied after the save, in userRefs order, which is the order
            // AssertBUKeys later relies on.
            bu.UsersIds.AddRange(userRefs.ConvertAll(inUserRef => inUserRef.Id));

            return userRefs;
        }
    }
}
