using System;
using System.Collections.Generic;
using System.Linq;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.DataSheet
{
    /// <summary>
    /// The lines that a manager's operations added, changed and removed, keyed by Identifier.
    /// </summary>
    public class DataLineContainerOperationResults<T>
    {
        public Dictionary<string, T> NewLines { get; } = new Dictionary<string, T>();

        public Dictionary<string, T> ChangedLines { get; } = new Dictionary<string, T>();

        public Dictionary<string, T> RemovedLines { get; } = new Dictionary<string, T>();

        public bool ContainerHasChanges { get; set; }
    }

    /// <summary>
    /// Adds, moves, removes and replaces the lines of a container. The lines under a parent (or at
    /// the top level) are the chain that starts at the parent's (or the container's)
    /// FirstChildLine and follows SiblingLine.
    /// </summary>
    public class DataLineContainerOperationManager<T> where T : BaseEntity, IDataLine
    {
        public DataLineContainerOperationManager(IDataLineContainer<T> container)
        {
            Container = container;
        }

        public IDataLineContainer<T> Container { get; }

        public DataLineContainerOperationResults<T> Results { get; } = new DataLineContainerOperationResults<T>();

        public void AddAtFirstPosition(T line, T parentLine = null)
        {
            Insert(new[] { line }, null, parentLine);
        }

        public void AddAtLastPosition(T line, T parentLine = null)
        {
            Insert(new[] { line }, Chain(FirstLineUnder(parentLine), GetLine).LastOrDefault(), parentLine);
        }

        /// <summary>
        /// Right after previousLine when given, under parentLine if given, else under
        /// previousLine's parent; without previousLine, first under parentLine or at the top.
        /// </summary>
        public void AddAtBellowPosition(T line, T previousLine, T parentLine)
        {
            Insert(new[] { line }, previousLine, parentLine);
        }

        public void AddAtBellowPosition(T line, string previousLine, string parentLine)
        {
            AddAtBellowPosition(line, GetLine(previousLine), GetLine(parentLine));
        }

        public void AddAtAbovePosition(T line, T belowLine)
        {
            Insert(new[] { line }, GetAboveLine(belowLine.Identifier), GetLine(belowLine.ParentLine));
        }

        /// <summary>
        /// The line leaves its place, with its children, and goes back in as AddAtBellowPosition
        /// puts it.
        /// </summary>
        public void MoveLine(T line, T previousLine, T parentLine)
        {
            Detach(line);
            Insert(new[] { line }, previousLine, parentLine);
        }

        public void RemoveLine(T line)
        {
            RemoveLine(line.Identifier, true);
        }

        public void RemoveLine(string identifier, bool removeChildren)
        {
            T line = GetLine(identifier);
            if (line == null)
            {
                return;
            }

            Detach(line);
            if (removeChildren)
            {
                RemoveDescendants(line);
            }

            MarkRemoved(line);
        }

        public void RemoveLines(IEnumerable<string> identifiers, bool removeChildren = true)
        {
            foreach (string identifier in identifiers)
            {
                RemoveLine(identifier, removeChildren);
            }
        }

        public void AppendAtFirstPosition(IDataLineContainer<T> container, T parentLine = null)
        {
            AppendAtBellowPosition(container, null, parentLine);
        }

        /// <summary>
        /// The other container's top-level lines go in as one block, in their own order, where
        /// AddAtBellowPosition would put a line; all of that container's lines are new here.
        /// </summary>
        public void AppendAtBellowPosition(IDataLineContainer<T> container, T previousLine, T parentLine)
        {
            List<T> block = Chain(container.FirstChildLine, identifier => container.DataLines.FirstOrDefault(line => line.Identifier == identifier)).ToList();
            if (block.Count == 0)
            {
                return;
            }

            foreach (T line in container.DataLines)
            {
                Results.NewLines[line.Identifier] = line;
            }

            Insert(block, previousLine, parentLine);
        }

        /// <summary>
        /// The new line takes the old one's place, sibling, parent and children.
        /// </summary>
        public void CreateReplacementLine(T oldLine, T newLine)
        {
            Link(GetAboveLine(oldLine.Identifier), GetLine(oldLine.ParentLine), newLine.Identifier);
            newLine.ParentLine = oldLine.ParentLine;
            newLine.SiblingLine = oldLine.SiblingLine;
            newLine.FirstChildLine = oldLine.FirstChildLine;
            foreach (T child in Chain(oldLine.FirstChildLine, GetLine).ToList())
            {
                child.ParentLine = newLine.Identifier;
                MarkChanged(child);
            }

            MarkChanged(newLine);
            MarkRemoved(oldLine);
        }

        public T GetLine(string identifier)
        {
            return string.IsNullOrEmpty(identifier) ? null : Lines().FirstOrDefault(line => line.Identifier == identifier);
        }

        /// <summary>
        /// The line whose SiblingLine is the given line, or null.
        /// </summary>
        public T GetAboveLine(string identifier)
        {
            return string.IsNullOrEmpty(identifier) ? null : Lines().FirstOrDefault(line => line.SiblingLine == identifier);
        }

        /// <summary>
        /// The lines in Results, then those of the container that FindLinesMode names; a removed
        /// line is never among them, and a line in Results hides its other copies.
        /// </summary>
        private IEnumerable<T> Lines()
        {
            foreach (T line in Results.NewLines.Values.Concat(Results.ChangedLines.Values))
            {
                yield return line;
            }

            if (Container.FindLinesMode != LinesFindMode.UsingDataBase)
            {
                foreach (T line in Container.DataLines.Where(IsNotInResults))
                {
                    yield return line;
                }
            }

            if (Container.FindLinesMode != LinesFindMode.DataSheet)
            {
                foreach (T line in Container.GetDataLinesFromDatabase().Where(IsNotInResults))
                {
                    yield return line;
                }
            }
        }

        private bool IsNotInResults(T line)
        {
            return !Results.NewLines.ContainsKey(line.Identifier) && !Results.ChangedLines.ContainsKey(line.Identifier) && !Results.RemovedLines.ContainsKey(line.Identifier);
        }

        private static IEnumerable<T> Chain(string identifier, Func<string, T> find)
        {
            for (T line = find(identifier); line != null; line = find(line.SiblingLine))
            {
                yield return line;
            }
        }

        private string FirstLineUnder(T parentLine)
        {
            return parentLine != null ? parentLine.FirstChildLine : Container.FirstChildLine;
        }

        /// <summary>
        /// Puts the block (lines already chained to each other) after previousLine, else first
        /// under parentLine, else first at the top; its last line points at the line that it finds
        /// there, if any.
        /// </summary>
        private void Insert(IList<T> block, T previousLine, T parentLine)
        {
            string parentIdentifier = parentLine != null ? parentLine.Identifier : previousLine?.ParentLine;
            block[block.Count - 1].SiblingLine = GetLine(previousLine != null ? previousLine.SiblingLine : FirstLineUnder(parentLine))?.Identifier;
            Link(previousLine, parentLine, block[0].Identifier);
            foreach (T line in block)
            {
                line.ParentLine = parentIdentifier;
                MarkChanged(line);
            }
        }

        /// <summary>
        /// The line above it, or its parent, or the container, now points past the line.
        /// </summary>
        private void Detach(T line)
        {
            Link(GetAboveLine(line.Identifier), GetLine(line.ParentLine), line.SiblingLine);
        }

        private void Link(T aboveLine, T parentLine, string identifier)
        {
            if (aboveLine != null)
            {
                aboveLine.SiblingLine = identifier;
                MarkChanged(aboveLine);
            }
            else if (parentLine != null)
            {
                parentLine.FirstChildLine = identifier;
                MarkChanged(parentLine);
            }
            else
            {
                Container.FirstChildLine = identifier;
                Results.ContainerHasChanges = true;
            }
        }

        private void RemoveDescendants(T line)
        {
            foreach (T child in Chain(line.FirstChildLine, GetLine).ToList())
            {
                RemoveDescendants(child);
                MarkRemoved(child);
            }
        }

        private void MarkChanged(T line)
        {
            if (line.IsNew || Results.NewLines.ContainsKey(line.Identifier))
            {
                Results.NewLines[line.Identifier] = line;
            }
            else
            {
                Results.ChangedLines[line.Identifier] = line;
            }
        }

        private void MarkRemoved(T line)
        {
            Results.NewLines.Remove(line.Identifier);
            Results.ChangedLines.Remove(line.Identifier);
            Results.RemovedLines[line.Identifier] = line;
        }
    }
}
