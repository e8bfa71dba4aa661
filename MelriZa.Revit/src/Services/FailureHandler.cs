/*
 * Implements Revit's failure preprocessor, which sorts each failure message by its severity and by
 * its failure definition GUID against three optional id lists. Warnings are always deleted from
 * the transaction. Errors and corruption make the call return a rollback unless
 * PreventRollBackInError is set. Unmatched messages are grouped by description text in
 * StoredMessages, which GetFailureString formats. Matched messages feed ProblematicIds,
 * ConflictingIds, ErrorsGroups or the SendCustomWarning flag, which callers read after the
 * transaction. These results persist across calls, and only ProblematicIds has a clear method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using Autodesk.Revit.DB;
using MelriZa.Resources.Strings;

namespace MelriZa.Services
{
    /// <summary>
    /// Each constructor list holds failure definition GUIDs as strings, compared against the
    /// failure definition GUID of each message.
    /// </summary>
    public class FailureHandler(List<string>? customWarningDescriptionIds = null, List<string>? exceptionalDescriptionIds = null, List<string>? returnFailingsIdsDescriptionIds = null) : IFailuresPreprocessor
    {
        public List<string>? CustomWarningDescriptionIds { get; set; } = customWarningDescriptionIds;
        public List<string>? ExceptionalDescriptionIds { get; set; } = exceptionalDescriptionIds;
        public List<string>? ReturnFailingsIdsDescriptionIds { get; set; } = returnFailingsIdsDescriptionIds;
        /// <summary>
        /// Keys are description texts, and values are the numeric values of the failing element
        /// ids.
        /// </summary>
        public Dictionary<string, ICollection<long>>? StoredMessages { get; set; } = [];
        /// <summary>
        /// Inner sets use default reference equality here, so two groups with the same ids are both
        /// kept.
        /// </summary>
        public HashSet<HashSet<ElementId>> ErrorsGroups { get; private set; } = [];
        public List<ConflictingIdsPair> ConflictingIds { get; private set; } = [];
        public List<ElementId>? ProblematicIds { get; private set; }
        public bool SendCustomWarning { get; set; } = false;
        public bool HasRolledBack { get; private set; }
        public bool PreventRollBackInError { get; set; } = false;

        /// <summary>
        /// Set by any error not suppressed by PreventRollBackInError, and reset before the rollback
        /// result is returned so the next call starts clean.
        /// </summary>
        private bool hasHandledError = false;
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            // Reports only on the current batch of failures.
            HasRolledBack = false;
            foreach (FailureMessageAccessor message in failuresAccessor.GetFailureMessages())
            {
                bool handle = false;
                FailureSeverity messageSeverity = message.GetSeverity();
                string messageText = message.GetDescriptionText();
                var messageID = message.GetFailureDefinitionId().Guid.ToString();
                // A null id collection becomes empty, so the later Count and Select calls do not
                // fail.
                ICollection<ElementId> elements = message.GetFailingElementIds() ?? [];


                if (messageSeverity == FailureSeverity.Warning)
                {
                    // A warning is stored by default and is skipped only when it matches one of
                    // the lists.
                    handle = true;

                    if (this.CustomWarningDescriptionIds != null && this.CustomWarningDescriptionIds.Contains(messageID))
                    {
                        handle = false;
                        this.SendCustomWarning = true;
                    }

                    if (this.ReturnFailingsIdsDescriptionIds!= null &&this.ReturnFailingsIdsDescriptionIds.Contains(messageID))
                    {
                        handle = false;
                        ProblematicIds ??= [];
                        // Two ids add both to ProblematicIds plus one pair built from the first
                        // and last id. One id or three or more ids add only to ProblematicIds.
                        // Zero ids add nothing, but the list still gets created.
                        if (elements.Count == 2)
                        {
                            ProblematicIds.AddRange(elements);
                            ElementId? firstId = elements?.FirstOrDefault();
                            ElementId? secondId = elements?.LastOrDefault();
                            if (firstId != null && secondId != null)
                            {
                                ConflictingIds?.Add(new ConflictingIdsPair(firstId, secondId));
                            }
                        }
                        else if (elements?.Count == 1 || elements?.Count > 2)
                        {
                            ProblematicIds.AddRange(elements);
                        }
                        
                    }

                    // An exceptional warning is neither stored nor recorded anywhere.
                    if (this.ExceptionalDescriptionIds != null && this.ExceptionalDescriptionIds.Contains(messageID))
                    {
                        handle = false;
                    }

                    // Every warning is removed whether or not it matched a list.
                    failuresAccessor.DeleteWarning(message);
                }
                else if (messageSeverity == FailureSeverity.Error || messageSeverity == FailureSeverity.DocumentCorruption)
                {
                    handle = true;

                    if (this.CustomWarningDescriptionIds != null && this.CustomWarningDescriptionIds.Contains(messageID))
                    {
                        handle = false;
                        // A matching error records its failing elements as one group.
                        var group = elements?.ToHashSet();
                        if (group != null)
                        {
                            this.ErrorsGroups?.Add(group);
                        }
                        this.SendCustomWarning = true;
                    }

                    if (this.ReturnFailingsIdsDescriptionIds!= null && this.ReturnFailingsIdsDescriptionIds.Contains(messageID))
                    {
                        handle = false;
                        // For errors, only exact pairs are recorded, and ProblematicIds is left
                        // untouched.
                        if (elements?.Count == 2)
                        {
                            ElementId? firstId = elements?.FirstOrDefault();
                            ElementId? secondId = elements?.LastOrDefault();
                            if (firstId != null && secondId != null)
                            {
                                this.ConflictingIds?.Add(new ConflictingIdsPair(firstId, secondId));
                            }
                        }
                    }

                    // With PreventRollBackInError set, an error does not force a rollback, and the
                    // call may still return Continue.
                    if (!this.PreventRollBackInError)
                    {
                        this.hasHandledError = true;
                    }
                    FailureHandlingOptions failOptions = failuresAccessor.GetFailureHandlingOptions();
                    // The failures are cleared once the transaction is rolled back.
                    failOptions.SetClearAfterRollback(true);
                    failuresAccessor.SetFailureHandlingOptions(failOptions);
                }

                if (handle)
                {
                    // Messages sharing the same description text merge their ids under one key.
                    if (this.StoredMessages?.Keys?.Contains(messageText) ?? false)
                    {
                        this.StoredMessages[messageText].AddRange(elements.Select(i => i.GetValue()));
                    }
                    else if (elements != null)
                    {
                        this.StoredMessages?.Add(messageText, elements.Select(i => i.GetValue()).ToList());
                    }
                }
            }
            // Any error in the batch that was not suppressed rolls back the whole transaction.
            if (this.hasHandledError)
            {
                HasRolledBack = true;
                this.hasHandledError = false;
                return FailureProcessingResult.ProceedWithRollBack;
            }
            return FailureProcessingResult.Continue;
        }

        public string GetFailureString()
        {
            // Returns null when nothing is stored. Otherwise, each entry gives its text, a label
            // line, then ids as "12; 34; " on its own line.
            string messageText = null;
            if (this.StoredMessages?.Count > 0)
            {
                messageText = string.Empty;

                foreach (var message in this.StoredMessages.Keys)
                {
                    messageText += message + "\n";
                    messageText += MessageStrings.MessagePart_ProblematicIds + "\n";
                    foreach (var i in StoredMessages[message])
                    {
                        messageText += i.ToString() + "; ";
                    }
                    messageText += "\n";
                }
            }
            return messageText;
        }
        /// <summary>
        /// The other collected results are left as they are.
        /// </summary>
        public void ClearProblematicIds()
        {
            this.ProblematicIds?.Clear();
        }
    }
}
