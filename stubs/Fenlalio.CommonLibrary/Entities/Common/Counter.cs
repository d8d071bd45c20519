// Stand-in for the maker's common library (outside this project): counters whose values never
// repeat, also when the transaction that took one rolls back (a database sequence).
using System.Linq;

namespace Fenlalio.CommonLibrary.Entities.Common
{
    public enum CounterName
    {
        ContractNoticeUniqueIdentifier,
        RequestSentUniqueIdentifier
    }

    public static class Counter
    {
        public static string NextValue(CounterName counterName)
        {
            return $"{counterName}.{EntityStore.Query("SELECT nextval('counter_seq')").Single()}";
        }
    }
}
