// Stand-in for the Revit API, written for this project: transactions with their status, and failure handling.
// Each change made while a transaction is open is undone by RollBack. The stand-in posts no failures, so
// the preprocessor kept in the options is not called.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }

    internal enum ScopeKind { Group, Transaction, Sub }

    /// <summary>Shared by the three scopes: a mark in the document's undo journal. A transaction cannot start inside
    /// another, a group cannot start inside a transaction, and a sub-transaction needs an open transaction.</summary>
    internal sealed class ScopeCore
    {
        private readonly Document document;
        private readonly ScopeKind kind;
        private int mark;
        internal TransactionStatus Status = TransactionStatus.Uninitialized;

        internal ScopeCore(Document document, ScopeKind kind) { this.document = document; this.kind = kind; }

        internal TransactionStatus Begin()
        {
            if (Status == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The scope has already started.");
            if ((kind == ScopeKind.Sub) != (document.OpenTransactions > 0))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException(kind == ScopeKind.Sub ? "A sub-transaction needs an open transaction." : "A transaction is already open.");
            mark = document.JournalMark;
            document.OpenScopes++;
            if (kind == ScopeKind.Transaction) document.OpenTransactions++;
            return Status = TransactionStatus.Started;
        }

        internal TransactionStatus End(bool keep)
        {
            if (Status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The scope has not started.");
            if (!keep) document.UndoTo(mark);
            document.OpenScopes--;
            if (kind == ScopeKind.Transaction) document.OpenTransactions--;
            if (document.OpenScopes == 0) document.ForgetJournal();
            return Status = keep ? TransactionStatus.Committed : TransactionStatus.RolledBack;
        }

        /// <summary>A scope left open is rolled back.</summary>
        internal void Dispose()
        {
            if (Status == TransactionStatus.Started) End(false);
        }
    }

    public class Transaction : IDisposable
    {
        private readonly ScopeCore core;
        private FailureHandlingOptions options = new FailureHandlingOptions();
        public Transaction(Document document, string name) { core = new ScopeCore(document, ScopeKind.Transaction); }

        public TransactionStatus Start() => core.Begin();
        /// <summary>
        /// The name is ignored here. Revit takes it as the transaction's new name.
        /// </summary>
        public TransactionStatus Start(string transactionName) => core.Begin();
        public TransactionStatus Commit() => core.End(true);
        public TransactionStatus RollBack() => core.End(false);
        public TransactionStatus GetStatus() => core.Status;
        public FailureHandlingOptions GetFailureHandlingOptions() => options;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => this.options = options;
        public void Dispose() => core.Dispose();
    }

    public class SubTransaction : IDisposable
    {
        private readonly ScopeCore core;
        public SubTransaction(Document document) { core = new ScopeCore(document, ScopeKind.Sub); }

        public TransactionStatus Start() => core.Begin();
        public TransactionStatus Commit() => core.End(true);
        public TransactionStatus RollBack() => core.End(false);
        public TransactionStatus GetStatus() => core.Status;
        public void Dispose() => core.Dispose();
    }

    public class TransactionGroup : IDisposable
    {
        private readonly ScopeCore core;
        public TransactionGroup(Document document, string name) { core = new ScopeCore(document, ScopeKind.Group); }

        public TransactionStatus Start() => core.Begin();
        /// <summary>Keeps the group's changes as one.</summary>
        public TransactionStatus Assimilate() => core.End(true);
        public TransactionStatus RollBack() => core.End(false);
        public TransactionStatus GetStatus() => core.Status;
        public void Dispose() => core.Dispose();
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        internal bool ClearAfterRollback { get; private set; }

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) { ClearAfterRollback = clearAfterRollback; return this; }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public enum FailureProcessingResult { Continue, ProceedWithRollBack }
    public enum FailureSeverity { Warning, Error, DocumentCorruption }

    public class FailureDefinitionId
    {
        internal FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
    }

    public class FailureMessageAccessor
    {
        private readonly FailureDefinitionId id;
        private readonly FailureSeverity severity;
        private readonly string description;
        private readonly ICollection<ElementId> failing;

        internal FailureMessageAccessor(FailureDefinitionId id, FailureSeverity severity, string description, ICollection<ElementId> failing)
        {
            this.id = id; this.severity = severity; this.description = description; this.failing = failing;
        }

        public FailureDefinitionId GetFailureDefinitionId() => id;
        public FailureSeverity GetSeverity() => severity;
        public string GetDescriptionText() => description;
        public ICollection<ElementId> GetFailingElementIds() => failing;
    }

    public class FailuresAccessor
    {
        private readonly List<FailureMessageAccessor> messages;
        private FailureHandlingOptions options;

        internal FailuresAccessor(List<FailureMessageAccessor> messages, FailureHandlingOptions options) { this.messages = messages; this.options = options; }

        public IList<FailureMessageAccessor> GetFailureMessages() => messages.ToArray();
        public void DeleteWarning(FailureMessageAccessor message) => messages.Remove(message);
        public FailureHandlingOptions GetFailureHandlingOptions() => options;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => this.options = options;
    }
}
