// Stand-in for the maker's common library (outside this project): the settings it reads.
using System;

namespace Fenlalio.CommonLibrary.Common
{
    public static class CommonSettings
    {
        public const string ApplicationName = "AlneDex.Marketplace";

        public const string SystemUserCode = "system";

        public const string SystemCompanyCode = "system";

        /// <summary>
        /// The database, from the ALNEDEX_CONNECTION_STRING environment variable, else the local
        /// server that database/setup prepares.
        /// </summary>
        public static string ConnectionString =>
            Environment.GetEnvironmentVariable("ALNEDEX_CONNECTION_STRING")
            ?? "Host=localhost;Database=alnedex;Username=alnedex;Password=alnedex";
    }
}
