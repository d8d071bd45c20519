// Stand-in for the maker's common library (outside this project).
using System.Collections.Generic;

namespace Fenlalio.CommonLibrary.Collections
{
    public class CustomList<T> : List<T>
    {
    }
}
