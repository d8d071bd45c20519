/*
 * An outline container entity that gives its Outlines to DataLineContainerOperationManager as
 * DataLines and can reload its saved lines by Id. CloneAndAssignNewIdentifiers makes a copy
 * through XML serialization and sets the Ids of the container and each line to 0. It gives every
 * line a new identifier and records the old-to-new mapping. A second pass then rewrites the
 * container's first link and every line's three links through that mapping.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using AlneDex.Entities.Marketplace.DataSheet;
using Fenlalio.CommonLibrary;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.TenderingSupport
{
    public class BusinessItemOutlineContainerGenerated : BaseEntity
    {
        public static EntityRepository<BusinessItemOutlineContainer> Repository { get; } = new EntityRepository<BusinessItemOutlineContainer>();
    }

    /// <summary>
    /// An outline: its lines, and the Identifier of the first line at the top level.
    /// </summary>
    public class BusinessItemOutlineContainer : BusinessItemOutlineContainerGenerated, IDataLineContainer<BusinessItemOutline>
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public string FirstChildLine { get; set; }

        public EntityList<BusinessItemOutline> Outlines { get; set; } = new EntityList<BusinessItemOutline>();

        /// <summary>
        /// XmlIgnore stops XML serialization from writing the same lines a second time under this
        /// alias.
        /// </summary>
        [XmlIgnore]
        public EntityList<BusinessItemOutline> DataLines => Outlines;

        public LinesFindMode FindLinesMode { get; set; }

        public EntityList<BusinessItemOutline> GetDataLinesFromDatabase()
        {
            // If GetById returns null, for example for an unsaved container, this gives an empty
            // list rather than null.
            return Repository.GetById(Id)?.Outlines ?? new EntityList<BusinessItemOutline>();
        }

        /// <summary>
        /// A new, unsaved copy whose lines have new identifiers, with every link
        /// pointing at the copied lines.
        /// </summary>
        public BusinessItemOutlineContainer CloneAndAssignNewIdentifiers()
        {
            // Round-trips the container through XML to get the copy that the steps below edit.
            var clone = BaseEntityDeserializer.DeserializeFromXml<BusinessItemOutlineContainer>(BaseEntityDeserializer.SerializeEntity(this));
            var newIdentifiers = new Dictionary<string, string>();
            clone.Id = 0;
            foreach (BusinessItemOutline line in clone.Outlines)
            {
                string identifier = line.Identifier;
                line.Id = 0;
                line.AssignIdentifier();
                // For example, with a renamed to x and b renamed to y, a line whose SiblingLine is
                // b ends up with y.
                newIdentifiers[identifier] = line.Identifier;
            }

            // Null, and any identifier that is not among the copied lines, passes through
            // unchanged.
            string NewIdentifier(string identifier) =>
                identifier != null && newIdentifiers.TryGetValue(identifier, out string newIdentifier) ? newIdentifier : identifier;

            clone.FirstChildLine = NewIdentifier(clone.FirstChildLine);
            // This separate pass is needed because a link can point at a line that the first loop
            // renames only later.
            foreach (BusinessItemOutline line in clone.Outlines)
            {
                line.ParentLine = NewIdentifier(line.ParentLine);
                line.SiblingLine = NewIdentifier(line.SiblingLine);
                line.FirstChildLine = NewIdentifier(line.FirstChildLine);
            }

            return clone;
        }
    }
}
