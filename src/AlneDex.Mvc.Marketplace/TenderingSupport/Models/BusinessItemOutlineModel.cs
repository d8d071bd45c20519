/*
 * A view model holding an outline's identifier, first child line and sibling line as string value
 * holders, made once since the properties are get-only, and a tree node that wraps one outline so
 * outlines can nest.
 */
using Fenlalio.CommonLibrary.MvcLib.TreeModel;

namespace AlneDex.Mvc.Marketplace.TenderingSupport.Models
{
    public class BusinessItemOutlineModel
    {
        public ValueHolder<string> Identifier { get; } = new ValueHolder<string>();

        public ValueHolder<string> FirstChildLine { get; } = new ValueHolder<string>();

        public ValueHolder<string> SiblingLine { get; } = new ValueHolder<string>();
    }

    public class BusinessItemOutlineModelValueNode : NodeBase<BusinessItemOutlineModelValueNode>
    {
        public BusinessItemOutlineModelValueNode(BusinessItemOutlineModel outline)
        {
            Outline = outline;
        }

        public BusinessItemOutlineModel Outline { get; }
    }
}
