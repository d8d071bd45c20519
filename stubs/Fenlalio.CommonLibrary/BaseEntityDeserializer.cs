// Stand-in for the maker's common library (outside this project): entities to XML and back.
// XmlSerializer writes numbers and dates in one invariant form, whatever the thread culture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Fenlalio.CommonLibrary.Entities;

namespace Fenlalio.CommonLibrary
{
    public static class BaseEntityDeserializer
    {
        private static readonly HashSet<Assembly> Assemblies = new HashSet<Assembly>();
        private static readonly List<Type> KnownTypes = new List<Type>();
        private static readonly Dictionary<Type, XmlSerializer> Serializers = new Dictionary<Type, XmlSerializer>();

        public static bool HasAssemblyTypes(Assembly assembly)
        {
            lock (Assemblies)
            {
                return Assemblies.Contains(assembly);
            }
        }

        /// <summary>
        /// Makes the assembly's entity types known, so that an entity of a derived type can stand
        /// where its base type is expected.
        /// </summary>
        public static void AddAssemblyTypes(Assembly assembly)
        {
            lock (Assemblies)
            {
                if (Assemblies.Add(assembly))
                {
                    KnownTypes.AddRange(assembly.GetTypes().Where(type =>
                        type.IsPublic && type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && typeof(BaseEntity).IsAssignableFrom(type)));
                    Serializers.Clear();
                }
            }
        }

        public static string SerializeEntity(BaseEntity entity)
        {
            using (var writer = new StringWriter())
            {
                SerializerFor(entity.GetType()).Serialize(writer, entity);
                return writer.ToString();
            }
        }

        public static string SerializeEntityList<T>(T[] entities, string rootName) where T : BaseEntity
        {
            var builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement(rootName);
                foreach (T entity in entities)
                {
                    SerializerFor(typeof(T)).Serialize(writer, entity);
                }

                writer.WriteEndElement();
            }

            return builder.ToString();
        }

        public static T DeserializeFromXml<T>(string xml) where T : BaseEntity
        {
            using (var reader = new StringReader(xml))
            {
                return (T)SerializerFor(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Reads the entities under the root element, whatever the root is named.
        /// </summary>
        public static EntityList<T> DeserializeListFromXml<T>(string xml) where T : BaseEntity
        {
            var entities = new EntityList<T>();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                if (reader.IsEmptyElement)
                {
                    return entities;
                }

                reader.ReadStartElement();
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    entities.Add((T)SerializerFor(typeof(T)).Deserialize(reader));
                }
            }

            return entities;
        }

        private static XmlSerializer SerializerFor(Type type)
        {
            lock (Assemblies)
            {
                if (!Serializers.TryGetValue(type, out XmlSerializer serializer))
                {
                    serializer = new XmlSerializer(type, KnownTypes.Where(known => known != type).ToArray());
                    Serializers[type] = serializer;
                }

                return serializer;
            }
        }
    }
}
