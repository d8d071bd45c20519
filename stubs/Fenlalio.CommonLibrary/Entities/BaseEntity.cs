// Stand-in for the maker's common library (outside this project): the base of every entity.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Transactions;
using System.Xml.Serialization;

namespace Fenlalio.CommonLibrary.Entities
{
    public abstract class BaseEntity
    {
        public long Id { get; set; }

        /// <summary>
        /// True until the entity, or an entity that holds it, is saved or read back.
        /// </summary>
        [XmlIgnore]
        public bool IsNew { get; private set; } = true;

        public static TransactionOptions DefaultTransactionOptions =>
            new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout };

        public static TransactionScope CreateTransactionScope()
        {
            return new TransactionScope(TransactionScopeOption.Required, DefaultTransactionOptions);
        }

        /// <summary>
        /// An id far above those that the database sequence gives out.
        /// </summary>
        public static long GenerateRandomId()
        {
            return Random.Shared.NextInt64(1L << 40, long.MaxValue);
        }

        public void MarkNew()
        {
            IsNew = true;
        }

        public void Persist()
        {
            EntityStore.Save(this);
        }

        /// <summary>
        /// Runs before the entity is written, inside the save's transaction.
        /// </summary>
        protected internal virtual void OnSaving()
        {
        }

        /// <summary>
        /// Runs after the entity is written, inside the save's transaction.
        /// </summary>
        protected internal virtual void OnSaved(bool wasNew)
        {
        }

        internal void MarkSaved()
        {
            IsNew = false;
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || property.IsDefined(typeof(XmlIgnoreAttribute)))
                {
                    continue;
                }

                object value = property.GetValue(this);
                if (value is BaseEntity entity)
                {
                    entity.MarkSaved();
                }
                else if (value is IEnumerable<BaseEntity> entities)
                {
                    foreach (BaseEntity held in entities)
                    {
                        held.MarkSaved();
                    }
                }
            }
        }
    }
}
