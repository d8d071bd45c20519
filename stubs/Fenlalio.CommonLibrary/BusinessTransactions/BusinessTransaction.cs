// Stand-in for the maker's common library (outside this project): the business transaction
// context that the marketplace code and its tests open around their work.
using System;
using System.Transactions;
using Fenlalio.CommonLibrary.Entities;

namespace Fenlalio.CommonLibrary.BusinessTransactions
{
    public class ApplicationInfo
    {
        public string ClientApplicationName { get; set; }

        public DateTime ClientApplicationDateTime { get; set; }
    }

    public class SessionInfo
    {
        public string ResponsibleUser { get; set; }

        public string LoggedCompanyCode { get; set; }
    }

    public class ProcessInfo
    {
    }

    /// <summary>
    /// Becomes the current context when it is made and gives the context back to the one before it
    /// when it is disposed. With createTransactionScope it also opens a Required transaction scope
    /// that Complete completes.
    /// </summary>
    public class BusinessTransaction : IDisposable
    {
        [ThreadStatic]
        private static BusinessTransaction currentContext;

        private readonly BusinessTransaction previousContext;
        private readonly TransactionScope scope;

        public BusinessTransaction(string name, ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo, bool createTransactionScope = false)
        {
            Name = name;
            ApplicationInfo = applicationInfo;
            SessionInfo = sessionInfo;
            ProcessInfo = processInfo;
            previousContext = currentContext;
            currentContext = this;
            if (createTransactionScope)
            {
                scope = BaseEntity.CreateTransactionScope();
            }
        }

        public static BusinessTransaction CurrentContext => currentContext;

        public string Name { get; }

        public ApplicationInfo ApplicationInfo { get; }

        public SessionInfo SessionInfo { get; }

        public ProcessInfo ProcessInfo { get; }

        public void Complete()
        {
            scope?.Complete();
        }

        public void Dispose()
        {
            scope?.Dispose();
            if (currentContext == this)
            {
                currentContext = previousContext;
            }
        }
    }

    /// <summary>
    /// Runs an action inside its own business transaction and transaction scope, completing both
    /// when the action returns.
    /// </summary>
    public class BusinessTransactionWrapper : IDisposable
    {
        private readonly Action action;
        private readonly string name;
        private readonly ApplicationInfo applicationInfo;
        private readonly SessionInfo sessionInfo;
        private readonly ProcessInfo processInfo;

        public BusinessTransactionWrapper(Action action, string name, ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo)
        {
            this.action = action;
            this.name = name;
            this.applicationInfo = applicationInfo;
            this.sessionInfo = sessionInfo;
            this.processInfo = processInfo;
        }

        public void Execute()
        {
            using (var transaction = new BusinessTransaction(name, applicationInfo, sessionInfo, processInfo, true))
            {
                action();
                transaction.Complete();
            }
        }

        public void Dispose()
        {
        }
    }
}
