/*
 * Collects error text in memory and writes single messages to a text log named ErrorLog in the
 * app's temporary folder. ExceptionMessage starts empty, grows through AppendToExceptionMessage
 * and is cleared by ResetExceptionMessage. ErrorMessageToLog is separate from that text and works
 * only with the file through LocalDataHandler.
 */
using System;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Enums;
using MelriZa.Model.Dtos.IO;
using MelriZa.Services;
using MelriZa.Utils;

namespace MelriZa.Services
{
    public class ExceptionHandler
    {
        readonly LocalDataHandler localDataHandler;
        public string ExceptionMessage { get; private set; }

        public ExceptionHandler(LocalDataHandler LocalDataHandler)
        {
            localDataHandler = LocalDataHandler;
            ResetExceptionMessage();
        }

        /// <summary>
        /// Adds newMessage on a new line after the current text, joined by
        /// MessageUtils.BreakLineAndAdd.
        /// </summary>
        public void AppendToExceptionMessage(string newMessage) =>
            ExceptionMessage = MessageUtils.BreakLineAndAdd(ExceptionMessage, newMessage);

        public void ResetExceptionMessage() => ExceptionMessage = string.Empty;
        
        public void ErrorMessageToLog(string message)
        {
            // The current log is read only to count its lines.
            IOObject<string[]> logFileLines = localDataHandler.GetLinesOfTextFileInFolderStructure(
                isCsv: false,
                RootFolder.Temporary,
                useAppFolder: true,
                subFolderRelativePath: string.Empty,
                fileName: "ErrorLog",
                openTLFormat: false
            );

            // A missing file or null data makes the left side null and the comparison false, so
            // the message is appended; for example, 10000 lines appends, while 10001 takes this
            // branch, which saves without the append settings.
            if (logFileLines?.Data?.Count() > 10000)
            {
                localDataHandler.SaveTextFileInFolderStructure(
                    isCsv: false,
                    message,
                    rootFolder: RootFolder.Temporary,
                    useAppFolder: true,
                    subFolderRelativePath: string.Empty,
                    fileName: "ErrorLog",
                    saveToTLFormat: false);
            }
            else
            {
                AdvancedTextSettings advancedTextSettings = new AdvancedTextSettings()
                {
                    Overwrite = false,
                    EncodeBom = true
                };

                localDataHandler.SaveTextFileInFolderStructure(
                    isCsv: false,
                    message,
                    rootFolder: RootFolder.Temporary,
                    useAppFolder: true,
                    subFolderRelativePath: string.Empty,
                    fileName: "ErrorLog",
                    saveToTLFormat: false,
                    advancedTextSettings
                );
            }
        }
    }

}
