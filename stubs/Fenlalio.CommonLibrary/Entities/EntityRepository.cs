// Stand-in for the maker's common library (outside this project): entities are kept in
// PostgreSQL as the XML that BaseEntityDeserializer writes, one row per entity.
using System;
using System.Collections.Generic;
using System.Linq;
using Fenlalio.CommonLibrary.Common;
using Npgsql;

namespace Fenlalio.CommonLibrary.Entities
{
    public class EntityRepository<T> where T : BaseEntity
    {
        public void Save(T entity)
        {
            EntityStore.Save(entity);
        }

        public void Save(IEnumerable<T> entities)
        {
            using (var scope = BaseEntity.CreateTransactionScope())
            {
                foreach (T entity in entities)
                {
                    EntityStore.Save(entity);
                }

                scope.Complete();
            }
        }

        public void Delete(T entity)
        {
            EntityStore.Query("DELETE FROM entity WHERE id = @id", ("id", entity.Id));
        }

        public T GetById(long id)
        {
            return Read("SELECT data FROM entity WHERE id = @id AND type = @type", ("id", id)).FirstOrDefault();
        }

        /// <summary>
        /// The saved entities of this type that pass the filter, in the order they were created.
        /// </summary>
        protected EntityList<T> Where(Func<T, bool> filter)
        {
            var entities = new EntityList<T>();
            entities.AddRange(Read("SELECT data FROM entity WHERE type = @type ORDER BY id").Where(filter));
            return entities;
        }

        private static EntityList<T> Read(string sql, params (string Name, object Value)[] parameters)
        {
            var entities = new EntityList<T>();
            foreach (object data in EntityStore.Query(sql, parameters.Append(("type", typeof(T).FullName)).ToArray()))
            {
                T entity = BaseEntityDeserializer.DeserializeFromXml<T>((string)data);
                entity.MarkSaved();
                entities.Add(entity);
            }

            return entities;
        }
    }

    internal static class EntityStore
    {
        internal static void Save(BaseEntity entity)
        {
            using (var scope = BaseEntity.CreateTransactionScope())
            {
                bool wasNew = entity.IsNew;
                entity.OnSaving();
                if (entity.Id == 0)
                {
                    entity.Id = (long)Query("SELECT nextval('entity_id_seq')").Single();
                }

                Query(
                    "INSERT INTO entity (id, type, data) VALUES (@id, @type, @data) " +
                    "ON CONFLICT (id) DO UPDATE SET type = excluded.type, data = excluded.data",
                    ("id", entity.Id), ("type", entity.GetType().FullName), ("data", BaseEntityDeserializer.SerializeEntity(entity)));
                entity.MarkSaved();
                entity.OnSaved(wasNew);
                scope.Complete();
            }
        }

        /// <summary>
        /// Runs one command on its own connection, which enlists in the ambient transaction, and
        /// gives back the first column of each row.
        /// </summary>
        internal static List<object> Query(string sql, params (string Name, object Value)[] parameters)
        {
            var values = new List<object>();
            using (var connection = new NpgsqlConnection(CommonSettings.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    foreach ((string name, object value) in parameters)
                    {
                        command.Parameters.AddWithValue(name, value);
                    }

                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            values.Add(reader.GetValue(0));
                        }
                    }
                }
            }

            return values;
        }
    }
}
