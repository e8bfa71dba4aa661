/*
 * Builds multi-line message and log text by concatenation, ending each added part with a newline
 * and framing warnings under resource headers.
 */
using MelriZa.Resources.Strings;

namespace MelriZa.Utils
{
    public static class MessageUtils
    {
        /// <summary>
        /// Null or empty content starts fresh; for example "a\n".Add("b") gives "a\nb\n".
        /// </summary>
        public static string Add(this string content, string newContent)
        {
            if (string.IsNullOrEmpty(content))
            {
                return newContent + "\n";
            }

            return content + newContent + "\n";
        }

        /// <summary>
        /// Empty newContent returns content unchanged, even when it is null; otherwise a blank line
        /// separates the parts, so "a\n".BreakLineAndAdd("b") gives "a\n\nb\n".
        /// </summary>
        public static string BreakLineAndAdd(this string content, string newContent)
        {
            if (string.IsNullOrEmpty(newContent))
            {
                return content;
            }

            if (content == null)
            {
                content = string.Empty;
            }
            else if (!string.IsNullOrEmpty(content))
            {
                content += "\n";
            }

            return content + newContent + "\n";
        }

        public static string FormatPartialSuccessMessage(string incomingWarnings)
        {
            return
                MessageStrings.MessagePart_SuccessWithWarnings + "\n\n" +
                incomingWarnings;
        }

        public static string FormatWarningsMessage(string firstPart, string incomingWarnings)
        {
            return
                firstPart + "\n\n\n" +
                MessageStrings.MessagePart_OperationWithWarnings + "\n\n" +
                incomingWarnings;
        }

        /// <summary>
        /// Returns the extended log; strings are immutable and existingLog is passed by value, so
        /// the caller must keep the returned text.
        /// </summary>
        public static string FormatErrorLogMessagePart(this string existingLog, string failedProcedureName, string errorMessage, string errorStackTrace)
        {
            return
                existingLog =
                existingLog +
                ">>> " +
                failedProcedureName + ": " +
                errorMessage + "\n" +
                errorStackTrace + "\n";
        }
    }
}
