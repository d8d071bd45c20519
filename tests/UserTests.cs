/*
 * Tests that saving user references, and assigning them to business units, produces the expected
 * user key records, checked by querying keys by user code. Each test opens a transaction scope
 * from BaseEntity and hands a delegate to a BusinessTransactionWrapper along with application,
 * session and process info. Execute then runs the delegate. CreateUserRef builds unsaved users
 * whose codes come from an index. AssertUserRefKey and AssertBUKey check the two kinds of key a
 * user can have. The scopes are never completed, so disposing each one rolls back its ambient
 * transaction and nothing written is kept.
 */
using System.Linq;
using System.Transactions;
using AlneDex.Entities.Marketplace.Businessunits;
using AlneDex.Entities.Marketplace.References;
using NUnit.Framework;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Marketplace.Tests
{
    [TestFixture]
    public class UserTests
    {
        /// <summary>
        /// Persists one user inside the business transaction and checks that its key list goes from
        /// empty to a single code key. Every assertion runs inside the delegate, so a failure
        /// surfaces as an exception from transaction.Execute.
        /// </summary>
        [Test]
        public void CreateUser()
        {
            using (TransactionScope ts = BaseEntity.CreateTransactionScope())
            {
                // The delegate body does not run here; it runs only when Execute is called further
                // down.
                System.Action businessTransactionMethod = delegate
                    {
                        // With index 1, both Code and UserCode are "UserCode1".
                        var userRef = CreateUserRef(1);
                        EntityList<UserKey> keysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(
                            new GetUserKeysFromUserCodeQueryParameters()
                                {
                                    UserCode = userRef.Code
                                });
                        Assert.IsNotNull(keysList);
                        // Requires that the store holds no keys for "UserCode1" yet; an existing
                        // user with that code would make this count nonzero.
                        Assert.AreEqual(0, keysList.Count);

                        userRef.Persist();

                        keysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(
                            new GetUserKeysFromUserCodeQueryParameters()
                                {
                                    UserCode = userRef.Code
                                });
                        Assert.IsNotNull(keysList);
                        Assert.AreEqual(1, keysList.Count);
                        // The only key after Persist must be a Code key whose Key and UserCode
                        // both equal "UserCode1".
                        AssertUserRefKey(userRef, keysList.First());
                    };

                // The string argument names the business transaction. The responsible user and
                // company come from CommonSettings rather than from the user being created.
                using (BusinessTransactionWrapper transaction = new BusinessTransactionWrapper(businessTransactionMethod,
                    "CreateUser", new ApplicationInfo
                        {
                            ClientApplicationName = CommonSettings.ApplicationName,
                            ClientApplicationDateTime = System.DateTime.UtcNow
                        }, new SessionInfo
                            {
                                ResponsibleUser = CommonSettings.SystemUserCode,
                                LoggedCompanyCode = CommonSettings.SystemCompanyCode
                            }, new ProcessInfo()))
                {
                    transaction.Execute();
                }
            }
        }

        /// <summary>
        /// Builds ten users outside the business transaction and saves them in one repository call.
        /// It then checks their keys after Execute returns, still inside the outer scope so the
        /// saved rows remain visible.
        /// </summary>
        [Test]
        public void CreateUserList()
        {
            using (TransactionScope ts = BaseEntity.CreateTransactionScope())
            {
                EntityList<UserRef> userRefs = new EntityList<UserRef>();

                // Indexes 0 to 9 give codes "UserCode0" through "UserCode9".
                for (int i = 0; i < 10; i++)
                {
                    UserRef userRef = CreateUserRef(i);
                    userRefs.Add(userRef);
                }

                System.Action businessTransactionMethod = delegate
                {
                    // A single Save call on the whole list must yield one key per user, the same
                    // result as calling Persist on each.
                    UserRefGenerated.Repository.Save(userRefs);
                };

                using (BusinessTransactionWrapper transaction = new BusinessTransactionWrapper(businessTransactionMethod,
                    "CreateUserList", new ApplicationInfo
                        {
                            ClientApplicationName = CommonSettings.ApplicationName,
                            ClientApplicationDateTime = System.DateTime.UtcNow
                        }, new SessionInfo
                            {
                                ResponsibleUser = CommonSettings.SystemUserCode,
                                LoggedCompanyCode = CommonSettings.SystemCompanyCode
                            }, new ProcessInfo()))
                {
                    transaction.Execute();
                }

                // Runs after Execute but before the scope is disposed; after disposal the saved
                // rows would be rolled back.
                EntityList<UserKey> keysList = null;
                foreach (UserRef userRef in userRefs)
                {
                    keysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(
                        new GetUserKeysFromUserCodeQueryParameters()
                        {
                            UserCode = userRef.Code
                        });
                    Assert.IsNotNull(keysList);
                    Assert.AreEqual(1, keysList.Count);
                    UserKey key = keysList.First();
                    // These two checks match AssertUserRefKey except that they do not compare
                    // key.UserCode.
                    Assert.AreEqual(KeyTypeEnum.Code, key.KeyType);
                    Assert.AreEqual(userRef.Code, key.Key);
                }
            }
        }

        /// <summary>
        /// Returns a new, unsaved UserRef whose Code and UserCode are both "UserCode{i}", for
        /// example "UserCode3" for i = 3. Callers must Persist or Save it themselves.
        /// </summary>
        public static UserRef CreateUserRef(int i)
        {
            UserRef userRef = new UserRef();
            userRef.Code = string.Format("UserCode{0}", i);
            userRef.DisplayName = string.Format("DisplayName{0}", i);
            userRef.UserCode = string.Format("UserCode{0}", i);

            return userRef;
        }

        /// <summary>
        /// Persists three users, puts users 1 and 2 into one business unit, then adds user 3 and
        /// persists the same unit again. Each member should have exactly two keys: its code key and
        /// one BusinessUnit key.
        /// </summary>
        [Test]
        public void AddRemoveUserToBusinessUnit()
        {
            using (TransactionScope ts = BaseEntity.CreateTransactionScope())
            {
                System.Action businessTransactionMethod = delegate
                {
                    UserRef user1 = CreateUserRef(1);
                    UserRef user2 = CreateUserRef(2);
                    UserRef user3 = CreateUserRef(3);

                    user1.Persist();
                    user2.Persist();
                    user3.Persist();

                    BusinessUnit businessUnit = new BusinessUnit();
                    businessUnit.Name = "1";
                    businessUnit.Users.Add(user1);
                    businessUnit.Users.Add(user2);
                    // Persisting the unit is what creates a BusinessUnit key for each listed
                    // member.
                    businessUnit.Persist();

                    var userKeysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(new GetUserKeysFromUserCodeQueryParameters() { UserCode = user1.Code });
                    Assert.IsNotNull(userKeysList);
                    Assert.AreEqual(2, userKeysList.Count);
                    // These checks depend on list order: the code key must come first and the
                    // business unit key last.
                    AssertUserRefKey(user1, userKeysList.First());
                    AssertBUKey(user1, businessUnit, userKeysList.Last());

                    userKeysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(new GetUserKeysFromUserCodeQueryParameters() { UserCode = user2.Code });
                    Assert.IsNotNull(userKeysList);
                    Assert.AreEqual(2, userKeysList.Count);
                    AssertUserRefKey(user2, userKeysList.First());
                    AssertBUKey(user2, businessUnit, userKeysList.Last());

                    userKeysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(new GetUserKeysFromUserCodeQueryParameters() { UserCode = user3.Code });
                    Assert.IsNotNull(userKeysList);
                    // User 3 is not yet a member, so it has only its code key.
                    Assert.AreEqual(1, userKeysList.Count);
                    AssertUserRefKey(user3, userKeysList.First());
                    // Adds user 3 to the unit that is already persisted and saves it a second
                    // time.
                    businessUnit.Users.Add(user3);
                    businessUnit.Persist();

                    userKeysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(new GetUserKeysFromUserCodeQueryParameters() { UserCode = user1.Code });
                    Assert.IsNotNull(userKeysList);
                    // Users 1 and 2 still have two keys each, so the second Persist must not add
                    // duplicate BusinessUnit keys for existing members.
                    Assert.AreEqual(2, userKeysList.Count);
                    AssertUserRefKey(user1, userKeysList.First());
                    AssertBUKey(user1, businessUnit, userKeysList.Last());

                    userKeysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(new GetUserKeysFromUserCodeQueryParameters() { UserCode = user2.Code });
                    Assert.IsNotNull(userKeysList);
                    Assert.AreEqual(2, userKeysList.Count);
                    AssertUserRefKey(user2, userKeysList.First());
                    AssertBUKey(user2, businessUnit, userKeysList.Last());

                    userKeysList = UserKeyGenerated.Repository.GetUserKeysFromUserCode(new GetUserKeysFromUserCodeQueryParameters() { UserCode = user3.Code });
                    Assert.IsNotNull(userKeysList);
                    // User 3 now has the same pair of keys as the earlier members.
                    Assert.AreEqual(2, userKeysList.Count);
                    AssertUserRefKey(user3, userKeysList.First());
                    AssertBUKey(user3, businessUnit, userKeysList.Last());
                };

                using (BusinessTransactionWrapper transaction = new BusinessTransactionWrapper(businessTransactionMethod,
                    "AddRemoveUserToBusinessUnit", new ApplicationInfo
                    {
                        ClientApplicationName = CommonSettings.ApplicationName,
                        ClientApplicationDateTime = System.DateTime.UtcNow
                    }, new SessionInfo
                    {
                        ResponsibleUser = CommonSettings.SystemUserCode,
                        LoggedCompanyCode = CommonSettings.SystemCompanyCode
                    }, new ProcessInfo()))
                {
                    transaction.Execute();
                }
            }
        }

        /// <summary>
        /// A user's own key stores its Code in both Key and UserCode, with KeyType Code.
        /// </summary>
        private static void AssertUserRefKey(UserRef userRef, UserKey key)
        {
            Assert.AreEqual(KeyTypeEnum.Code, key.KeyType);
            Assert.AreEqual(userRef.Code, key.Key);
            Assert.AreEqual(userRef.Code, key.UserCode);
        }

        /// <summary>
        /// A membership key links the user's code to the business unit's UniqueIdentifier, which is
        /// held in Key, with KeyType BusinessUnit.
        /// </summary>
        private void AssertBUKey(UserRef user, BusinessUnit bu, UserKey userKey)
        {
            Assert.AreEqual(user.Code, userKey.UserCode);
            Assert.AreEqual(bu.UniqueIdentifier, userKey.Key);
            Assert.AreEqual(KeyTypeEnum.BusinessUnit, userKey.KeyType);
        }
    }
}
