// Stand-in for the maker's common library (outside this project): the value holders and tree
// nodes that its MVC view models are built from.
using System.Collections.Generic;

namespace Fenlalio.CommonLibrary.MvcLib.TreeModel
{
    public class ValueHolder<T>
    {
        public T Value { get; set; }
    }

    public class NodeBase<T> where T : NodeBase<T>
    {
        public List<T> ChildNodes { get; } = new List<T>();

        public void AddChildNode(T node)
        {
            ChildNodes.Add(node);
        }
    }
}
