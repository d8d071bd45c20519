/*
 * A user reference entity that, on its first save, writes one UserKey of type Code whose key and
 * user code are both its Code. This lets the user be found by its own code.
 */
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.References
{
    public class UserRefGenerated : BaseEntity
    {
        public static EntityRepository<UserRef> Repository { get; } = new EntityRepository<UserRef>();
    }

    public class UserRef : UserRefGenerated
    {
        public string Code { get; set; }

        public string DisplayName { get; set; }

        public string UserCode { get; set; }

        /// <summary>
        /// A user saved for the first time gets its one Code key.
        /// </summary>
        protected override void OnSaved(bool wasNew)
        {
            // Later saves add and update no key, so a Code changed after the first save leaves the
            // first key as it was.
            if (wasNew)
            {
                UserKey.Repository.Save(new UserKey { KeyType = KeyTypeEnum.Code, Key = Code, UserCode = Code });
            }
        }
    }
}
