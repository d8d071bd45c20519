// Stand-in for the maker's common library (outside this project): who is asking, as the
// services are told.
using Fenlalio.CommonLibrary.BusinessTransactions;

namespace Fenlalio.CommonLibrary.MvcLib.STS
{
    public class UserContext
    {
        public string UserCode { get; set; }

        public string CompanyCode { get; set; }

        /// <summary>
        /// The user and company of the current business transaction's session, or null outside one.
        /// </summary>
        public static UserContext CurrentUserContext
        {
            get
            {
                SessionInfo session = BusinessTransaction.CurrentContext?.SessionInfo;
                return session == null ? null : new UserContext { UserCode = session.ResponsibleUser, CompanyCode = session.LoggedCompanyCode };
            }
        }
    }
}
