/*
 * An amendment entity tied to a procedure request and a profile document by unique identifier. It
 * has a typed base state, whose enum holds only Sent.
 */
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.Tendering
{
    public enum RequestAmendmentStateEnum
    {
        Sent
    }

    public class RequestAmendment : BaseEntity
    {
        public static EntityRepository<RequestAmendment> Repository { get; } = new EntityRepository<RequestAmendment>();

        public string UniqueIdentifier { get; set; }

        public string ProcedureRequestUniqueIdentifier { get; set; }

        public string ProfileDocUniqueName { get; set; }

        public RequestAmendmentStateEnum BaseState { get; set; }

        /// <summary>
        /// A plain string that this code keeps apart from BaseState.
        /// </summary>
        public string State { get; set; }
    }
}
