using System;
using System.Collections.Generic;
using System.Linq;
using AlneDex.Entities.Marketplace.References;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.Businessunits
{
    /// <summary>
    /// A unit of a company, with its users (in Users or by id in UsersIds) and its child units.
    /// </summary>
    public class BusinessUnit : BaseEntity
    {
        public string Name { get; set; }

        public string UniqueIdentifier { get; set; }

        public EntityList<UserRef> Users { get; set; } = new EntityList<UserRef>();

        public List<long> UsersIds { get; set; } = new List<long>();

        public EntityList<BusinessUnit> ChildBusinessUnits { get; set; } = new EntityList<BusinessUnit>();

        protected override void OnSaving()
        {
            UniqueIdentifier ??= Guid.NewGuid().ToString();
            foreach (BusinessUnit child in ChildBusinessUnits)
            {
                child.Persist();
            }
        }

        /// <summary>
        /// Each user of the unit has one BusinessUnit key, written in the order of UsersIds; a
        /// user no longer in the unit loses it.
        /// </summary>
        protected override void OnSaved(bool wasNew)
        {
            List<string> userCodes = UsersIds.Select(id => UserRef.Repository.GetById(id).Code).Concat(Users.Select(user => user.Code)).Distinct().ToList();
            List<UserKey> keys = UserKey.Repository.GetUserKeys(UniqueIdentifier).Where(key => key.KeyType == KeyTypeEnum.BusinessUnit).ToList();
            foreach (UserKey key in keys.Where(key => !userCodes.Contains(key.UserCode)))
            {
                UserKey.Repository.Delete(key);
            }

            foreach (string userCode in userCodes.Where(userCode => keys.All(key => key.UserCode != userCode)))
            {
                UserKey.Repository.Save(new UserKey { KeyType = KeyTypeEnum.BusinessUnit, Key = UniqueIdentifier, UserCode = userCode });
            }
        }
    }
}
