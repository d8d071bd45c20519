using Fenlalio.CommonLibrary.MvcLib.TreeModel;

namespace AlneDex.Mvc.Marketplace.TenderingSupport.Models
{
    public class BusinessItemOutlineContainerModel
    {
        public ValueHolder<NodeBase<BusinessItemOutlineModelValueNode>> Outlines { get; } = new ValueHolder<NodeBase<BusinessItemOutlineModelValueNode>>();

        public ValueHolder<string> FirstChildLine { get; } = new ValueHolder<string>();

        /// <summary>
        /// The place, counted from 1, of the line in the chain of lines under the parent (an empty
        /// parent: the top level); 0 for an empty line, null for a line not in that chain.
        /// </summary>
        public int? ConvertIdentifiersToIndexPositions(string parentIdentifier, string lineIdentifier)
        {
            if (string.IsNullOrEmpty(lineIdentifier))
            {
                return 0;
            }

            string firstLine = string.IsNullOrEmpty(parentIdentifier) ? FirstChildLine.Value : FindLine(Outlines.Value, parentIdentifier)?.FirstChildLine.Value;
            int position = 1;
            for (BusinessItemOutlineModel line = FindLine(Outlines.Value, firstLine); line != null; line = FindLine(Outlines.Value, line.SiblingLine.Value), position++)
            {
                if (line.Identifier.Value == lineIdentifier)
                {
                    return position;
                }
            }

            return null;
        }

        /// <summary>
        /// The line with that identifier anywhere under the node.
        /// </summary>
        private static BusinessItemOutlineModel FindLine(NodeBase<BusinessItemOutlineModelValueNode> node, string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return null;
            }

            foreach (BusinessItemOutlineModelValueNode child in node.ChildNodes)
            {
                BusinessItemOutlineModel line = child.Outline.Identifier.Value == identifier ? child.Outline : FindLine(child, identifier);
                if (line != null)
                {
                    return line;
                }
            }

            return null;
        }
    }
}
