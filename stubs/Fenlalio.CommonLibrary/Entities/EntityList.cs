// Stand-in for the maker's common library (outside this project).
using System.Collections.Generic;

namespace Fenlalio.CommonLibrary.Entities
{
    public class EntityList<T> : List<T>
    {
    }
}
