using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.References
{
    public enum KeyTypeEnum
    {
        Code,
        BusinessUnit
    }

    public class GetUserKeysFromUserCodeQueryParameters
    {
        public string UserCode { get; set; }
    }

    /// <summary>
    /// Answers the user keys in the order they were written.
    /// </summary>
    public class UserKeyRepository : EntityRepository<UserKey>
    {
        public EntityList<UserKey> GetUserKeys(string key)
        {
            return Where(userKey => userKey.Key == key);
        }

        public EntityList<UserKey> GetUserKeysFromUserCode(GetUserKeysFromUserCodeQueryParameters parameters)
        {
            return Where(userKey => userKey.UserCode == parameters.UserCode);
        }
    }

    public class UserKeyGenerated : BaseEntity
    {
        public static UserKeyRepository Repository { get; } = new UserKeyRepository();
    }

    /// <summary>
    /// A key by which a user is found: its own code, or a business unit it belongs to.
    /// </summary>
    public class UserKey : UserKeyGenerated
    {
        public string Key { get; set; }

        public KeyTypeEnum KeyType { get; set; }

        public string UserCode { get; set; }
    }
}
