// Stand-in for the service contracts (outside this project): a request carries who asks.
using Fenlalio.CommonLibrary.MvcLib.STS;

namespace AlneDex.Services
{
    public abstract class RequestMessage
    {
        protected RequestMessage(UserContext userContext)
        {
            UserContext = userContext;
        }

        public UserContext UserContext { get; }
    }
}
