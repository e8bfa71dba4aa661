/*
 * Resolves folders under well-known system locations and reads, writes, serializes and
 * deserializes text and objects there, wrapping results in an IOObject with Result, Message,
 * DialogType and Data. Public methods come in three shapes: by folder structure (resolved through
 * GetPathOfFolderStructure), by folder path plus file name (a null name or folder switches to a
 * file dialog), and by full path (format inferred from the extension). Each IOObject-returning
 * method forwards to a private P_ method that does the work and turns exceptions into failure
 * messages. Object formats go through SerializeHandler. The two dialog methods are virtual and
 * return null here, so dialog-driven calls complete only in an overriding subclass.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MelriZa.Enums;
using MelriZa.Model.Dtos.IO;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Utils;

namespace MelriZa.Services
{
    /// <summary>
    /// Works directly for full-path and folder-plus-name calls; user selection through dialogs
    /// needs a subclass that overrides the two virtual dialog methods at the end.
    /// </summary>
    public class LocalDataHandler
    {
        /// <summary>
        /// Prepended to subFolderRelativePath by plain string concatenation, not Path.Combine, so
        /// it needs its own trailing separator: "MyApp\" + "Exports" gives "MyApp\Exports", while
        /// "MyApp" + "Exports" gives "MyAppExports".
        /// </summary>
        private readonly string ApplicationFolderRelativePath;

        /// <summary>
        /// The protected setter lets a subclass swap in another SerializeHandler; every serialize
        /// and deserialize path in this class goes through this property.
        /// </summary>
        public SerializeHandler SerializeHandler { get; protected set; }

        public LocalDataHandler(string applicationFolderRelativePath)
        {
            // The handler receives a reference to this instance so it can call back into it, and
            // it gets that reference before ApplicationFolderRelativePath is assigned on the next
            // line.
            SerializeHandler = new SerializeHandler(this);
            ApplicationFolderRelativePath = applicationFolderRelativePath;
        }

        /// <summary>
        /// Maps a RootFolder to an absolute base folder through Environment.GetFolderPath; nothing
        /// is checked or created on disk here.
        /// </summary>
        public string GetRootFolderPath(RootFolder rootFolder)
        {
            switch (rootFolder)
            {
                case RootFolder.ProgramFiles:
                    return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                case RootFolder.ProgramData:
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                case RootFolder.UserDocuments:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                case RootFolder.Desktop:
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                case RootFolder.Temporary:
                    // Temporary is built under LocalApplicationData and keeps a trailing
                    // separator, so the base path ends in Temp\ before any relative part is added.
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp\\");
                default:
                    // Any other enum value yields an empty string; Path.Combine with an empty
                    // first part returns the relative part alone, so the final path is then
                    // relative to the process's current directory.
                    return string.Empty;
            }
        }

        /// <summary>
        /// The move, copy and delete operations pass straight through to IOUtils with no IOObject
        /// wrapping, so whatever IOUtils does on failure reaches the caller unchanged.
        /// </summary>
        public void MoveFileByFullPath(string oldFileFullPath, string newFileFullPath)
        {
            IOUtils.MoveFileByFullPath(oldFileFullPath, newFileFullPath);
        }

        public void CopyFileByFullPath(string oldFileFullPath, string newFileFullPath, bool overwrite = true)
        {
            IOUtils.CopyFileByFullPath(oldFileFullPath, newFileFullPath, overwrite);
        }

        public void DeleteFileByFullPath(string fileFullPath)
        {
            IOUtils.DeleteFileByFullPath(fileFullPath);
        }

        public void DeleteFolderByFullPath(string folderFullPath, bool deleteSubfolders)
        {
            IOUtils.DeleteFolderByFullPath(folderFullPath, deleteSubfolders);
        }

        public string GetPathOfFolderStructure(RootFolder rootFolder, bool useAppFolder,
            string subFolderRelativePath, bool createIfNotFound = false)
        {
            var appFolder = useAppFolder ? ApplicationFolderRelativePath : string.Empty;
            // With subFolderRelativePath null, only the app folder (or the empty string) is used.
            // relativePath is null only when useAppFolder is set, the app folder is null and no
            // subfolder is given.
            var relativePath = subFolderRelativePath != null ? appFolder + subFolderRelativePath : appFolder;
            // A null relative part returns the bare root; an empty one also gives the root,
            // because Path.Combine ignores an empty second argument.
            var completePath = relativePath == null ? GetRootFolderPath(rootFolder) : Path.Combine(GetRootFolderPath(rootFolder), relativePath);

            // Save and folder-structure open or create callers pass true; read and deserialize
            // callers pass false, so a lookup never creates folders. The string
            // IOUtils.CreateFolderByPath returns is not inspected here.
            if (createIfNotFound)
            {
                IOUtils.CreateFolderByPath(completePath);
            }

            return completePath;
        }

        /// <summary>
        /// The starting folder is created if missing so the picker can open in it; the outcome then
        /// depends entirely on the virtual GetFolderPathSelectedByUser.
        /// </summary>
        public IOObject<string> GetFolderPathSelectedByUserByInitialFolderStructure(RootFolder rootFolder = RootFolder.Desktop,
        bool useAppFolder = false, string subFolderRelativePath = null)
        {
            var initialDirectory = GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: true);
            return P_GetFolderPathSelectedByUser(initialDirectory);
        }

        /// <summary>
        /// Unlike the folder-structure variant, the initial folder is passed as given and is not
        /// created first.
        /// </summary>
        public IOObject<string> GetFolderPathSelectedByUserByInitialFullPath(string initialDirectory)
        {
            return P_GetFolderPathSelectedByUser(initialDirectory);
        }

        /// <summary>
        /// The folder is resolved and created first, so opening a folder-structure location does
        /// not fail only because the folder is missing.
        /// </summary>
        public IOObject<string> OpenFolderByFolderStructure(RootFolder rootFolder = RootFolder.Desktop,
            bool useAppFolder = false, string subFolderRelativePath = null)
        {
            return P_OpenFolderByFullPath(GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: true));
        }

        public IOObject<string> OpenFolderByFullPath(string folderFullPath)
        {
            return P_OpenFolderByFullPath(folderFullPath);
        }

        /// <summary>
        /// The folder is already created while the path is resolved; the returned IOObject reflects
        /// a second IOUtils.CreateFolderByPath call, made by P_CreateFolderByFullPath on the same
        /// path.
        /// </summary>
        public IOObject<string> CreateFolderByFolderStructure(RootFolder rootFolder = RootFolder.Desktop,
            bool useAppFolder = false, string subFolderRelativePath = null)
        {
            return P_CreateFolderByFullPath(GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: true));
        }

        public IOObject<string> CreateFolderByFullPath(string folderFullPath)
        {
            return P_CreateFolderByFullPath(folderFullPath);
        }

        /// <summary>
        /// The target folder is created before saving. With fileName null, the resolved folder
        /// becomes only the starting folder of the save dialog and the user picks the file.
        /// </summary>
        public IOObject<string> SaveTextFileInFolderStructure(bool isCsv, string content, RootFolder rootFolder = RootFolder.Desktop,
            bool useAppFolder = false, string subFolderRelativePath = null, string fileName = null, bool saveToTLFormat = false,
            AdvancedTextSettings advancedSettings = null)
        {
            var folderFullPath = GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: true);
            return P_SaveTextFileByFolderAndName(content, folderFullPath, fileName, isCsv, saveToTLFormat, advancedSettings);
        }

        public IOObject<string> SaveLinesToTextFileInFolderStructure(bool isCsv, IEnumerable<string> lines, RootFolder rootFolder = RootFolder.Desktop,
            bool useAppFolder = false, string subFolderRelativePath = null, string fileName = null, bool saveToTLFormat = false,
            AdvancedTextSettings advancedSettings = null)
        {
            var folderFullPath = GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: true);
            return P_SaveTextFileByFolderAndName(lines, folderFullPath, fileName, isCsv, saveToTLFormat, advancedSettings);
        }

        /// <summary>
        /// folderFullPath is used as given and never created. fileName is expected without
        /// extension, because the csv or txt extension (or its TL form) is appended; a null folder
        /// or name opens the save dialog instead.
        /// </summary>
        public IOObject<string> SaveTextFileInFolderPath(bool isCsv, string content, string folderFullPath,
            string fileName = null, bool saveToTLFormat = false,
            AdvancedTextSettings advancedSettings = null)
        {
            return P_SaveTextFileByFolderAndName(content, folderFullPath, fileName, isCsv, saveToTLFormat, advancedSettings);
        }

        public IOObject<string> SaveLinesToTextFileInFolderPath(bool isCsv, IEnumerable<string> lines, string folderFullPath,
            string fileName = null, bool saveToTLFormat = false,
            AdvancedTextSettings advancedSettings = null)
        {
            return P_SaveTextFileByFolderAndName(lines, folderFullPath, fileName, isCsv, saveToTLFormat, advancedSettings);
        }

        /// <summary>
        /// No format flags here: csv versus txt and TL encoding come from the extension of
        /// fileFullPath, and Data in the result is the containing directory rather than the file
        /// path.
        /// </summary>
        public IOObject<string> SaveTextFileByFullPath(string content, string fileFullPath,
            AdvancedTextSettings advancedSettings = null)
        {
            return P_SaveTextFileByFullPath(content, fileFullPath, advancedSettings);
        }

        public IOObject<string> SaveLinesToTextFileByFullPath(IEnumerable<string> lines, string fileFullPath,
            AdvancedTextSettings advancedSettings = null)
        {
            return P_SaveTextFileByFullPath(lines, fileFullPath, advancedSettings);
        }

        /// <summary>
        /// Returns the whole text as one string; the Lines variants below use the same generic
        /// method with string[] to get one entry per line.
        /// </summary>
        public IOObject<string> GetContentOfTextFileInFolderStructure(bool isCsv, RootFolder rootFolder = RootFolder.Desktop,
            bool useAppFolder = false, string subFolderRelativePath = null, string fileName = null,
            bool openTLFormat = false)
        {
            var folderFullPath = GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: false);
            return P_GetContentOfTextFileByFolderAndName<string>(folderFullPath, fileName, isCsv, openTLFormat);
        }

        public IOObject<string[]> GetLinesOfTextFileInFolderStructure(bool isCsv, RootFolder rootFolder = RootFolder.Desktop,
            bool useAppFolder = false, string subFolderRelativePath = null, string fileName = null,
            bool openTLFormat = false)
        {
            var folderFullPath = GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: false);
            return P_GetContentOfTextFileByFolderAndName<string[]>(folderFullPath, fileName, isCsv, openTLFormat);
        }

        /// <summary>
        /// As on save, fileName is given without extension and joined to the folder with the csv or
        /// txt extension, or its TL form when openTLFormat is set.
        /// </summary>
        public IOObject<string> GetContentOfTextFileByFolderAndName(bool isCsv, string folderFullPath, string fileName = null,
            bool openTLFormat = false)
        {
            return P_GetContentOfTextFileByFolderAndName<string>(folderFullPath, fileName, isCsv, openTLFormat);
        }

        public IOObject<string[]> GetLinesOfTextFileByFolderAndName(bool isCsv, string folderFullPath, string fileName = null,
            bool openTLFormat = false)
        {
            return P_GetContentOfTextFileByFolderAndName<string[]>(folderFullPath, fileName, isCsv, openTLFormat);
        }

        /// <summary>
        /// The type argument, string or string[], selects how P_GetContentOfTextFileByFullPath
        /// reads the file; TL decoding follows the extension.
        /// </summary>
        public IOObject<string> GetContentOfTextFileByFullPath(string fileFullPath)
        {
            return P_GetContentOfTextFileByFullPath<string>(fileFullPath);
        }

        public IOObject<string[]> GetLinesOfTextFileByFullPath(string fileFullPath)
        {
            return P_GetContentOfTextFileByFullPath<string[]>(fileFullPath);
        }

        /// <summary>
        /// The target folder is created first; isJson, fileName and saveToTLFormat are handed to
        /// SerializeHandler unchanged, including a null fileName.
        /// </summary>
        public IOObject<string> SerializeFileInFolderStructure<T>(bool isJson, T instance, RootFolder rootFolder = RootFolder.Desktop,
            bool useAppFolder = false, string subFolderRelativePath = null, string fileName = null, bool saveToTLFormat = false,
            AdvancedSerializationSettings advancedSettings = null) where T : class
        {
            var folderFullPath = GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: true);
            return P_SerializeFileByFolderAndName(isJson, instance, folderFullPath, fileName, saveToTLFormat, advancedSettings);
        }

        public IOObject<string> SerializeFileInFolderPath<T>(bool isJson, T instance, string folderFullPath,
            string fileName = null, bool saveToTLFormat = false,
            AdvancedSerializationSettings advancedSettings = null) where T : class
        {
            return P_SerializeFileByFolderAndName(isJson, instance, folderFullPath, fileName, saveToTLFormat, advancedSettings);
        }

        /// <summary>
        /// No format flag: P_SerializeFileByFullPath chooses JSON when the path ends with the Json
        /// or TLJson extension and XML otherwise.
        /// </summary>
        public IOObject<string> SerializeFileByFullPath<T>(T instance, string fileFullPath,
            AdvancedSerializationSettings advancedSettings = null) where T : class
        {
            return P_SerializeFileByFullPath(instance, fileFullPath, advancedSettings);
        }

        /// <summary>
        /// The folder is resolved without being created; the JSON or XML choice and the TL flag are
        /// passed on to SerializeHandler.
        /// </summary>
        public IOObject<T> DeserializeFileFromFolderStructure<T>(
            bool isJson, RootFolder rootFolder = RootFolder.Desktop,
            bool useAppFolder = false, string subFolderRelativePath = null, string fileName = null,
            bool openTLFormat = false) where T : class
        {
            var folderFullPath = GetPathOfFolderStructure(rootFolder, useAppFolder, subFolderRelativePath, createIfNotFound: false);
            return P_DeserializeFileByFolderAndName<T>(isJson, folderFullPath, fileName, openTLFormat);
        }

        /// <summary>
        /// Despite the name, isJson chooses between JSON and XML here, just as in the other
        /// deserialize methods.
        /// </summary>
        public IOObject<T> DeserializeXmlFileFromFolderPath<T>(bool isJson, string folderFullPath,
            string fileName = null,
            bool openTLFormat = false) where T : class
        {
            return P_DeserializeFileByFolderAndName<T>(isJson, folderFullPath, fileName, openTLFormat);
        }

        /// <summary>
        /// The format is chosen from the extension, as on serialize; any path not ending in a JSON
        /// extension is read as XML.
        /// </summary>
        public IOObject<T> DeserializeFileByFullPath<T>(string fileFullPath) where T : class
        {
            return P_DeserializeFileByFullPath<T>(fileFullPath);
        }

        /// <summary>
        /// Result is Success only when the virtual picker returns a non-empty path. A null or empty
        /// return, including from the base implementation, gives Failure rather than the Aborted
        /// used by the file-dialog paths.
        /// </summary>
        private IOObject<string> P_GetFolderPathSelectedByUser(string initialDirectory)
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.Failure;
            string folderFullPath = null;

            try
            {
                folderFullPath = GetFolderPathSelectedByUser(initialDirectory);
            }
            catch (Exception ex)
            {
                // The exception text is appended on a new line after the generic failure text, so
                // a caller showing Message shows both.
                message += "\n" + ex.Message;
            }

            if (!string.IsNullOrEmpty(folderFullPath))
            {
                result = OpResult.Success;
                message = MessageStrings.Success;
                dialogType = DialogType.Success;
            }

            return new IOObject<string>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = folderFullPath
            };
        }

        /// <summary>
        /// Data carries the string IOUtils.OpenFolderByPath returned, not the folder path; a null
        /// or empty string counts as success.
        /// </summary>
        private static IOObject<string> P_OpenFolderByFullPath(string folderFullPath)
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.Failure;
            var exMessage = IOUtils.OpenFolderByPath(folderFullPath);

            if (string.IsNullOrEmpty(exMessage))
            {
                result = OpResult.Success;
                message = MessageStrings.Success;
                dialogType = DialogType.Success;
            }
            else
            {
                message += "\n" + exMessage;
            }

            return new IOObject<string>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = exMessage
            };
        }

        /// <summary>
        /// Same contract as P_OpenFolderByFullPath: IOUtils returns error text, null or empty
        /// counts as success, and that text is also returned as Data.
        /// </summary>
        private static IOObject<string> P_CreateFolderByFullPath(string folderFullPath)
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.Failure;
            var exMessage = IOUtils.CreateFolderByPath(folderFullPath);

            if (string.IsNullOrEmpty(exMessage))
            {
                result = OpResult.Success;
                message = MessageStrings.Success;
                dialogType = DialogType.Success;
            }
            else
            {
                message += "\n" + exMessage;
            }

            return new IOObject<string>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = exMessage
            };
        }

        /// <summary>
        /// T is limited to reference types so content can be a single string or an
        /// IEnumerable&lt;string&gt;, the two shapes the pattern switches below handle. Data is the
        /// full path of the file written, or null when nothing was chosen or content is null.
        /// </summary>
        private IOObject<string> P_SaveTextFileByFolderAndName<T>(T content, string folderFullPath,
            string fileName = null, bool isCsv = false, bool saveToTLFormat = false,
            AdvancedTextSettings advancedSettings = null) where T : class
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.ExportDataFailure;
            string exMessage = null;
            string finalFileFullPath = null;

            // Null content skips everything and returns Failure with the generic export failure
            // text and null Data; no dialog is shown and nothing is written.
            if (content != null)
            {
                var overwrite = true;
                var encodeBom = true;

                // Without settings, files are overwritten and written with a BOM.
                if (advancedSettings != null)
                {
                    overwrite = advancedSettings.Overwrite;
                    encodeBom = advancedSettings.EncodeBom;
                }

                // Either missing piece switches to the save dialog; the folder, or an empty string
                // when it is null, is then only the dialog's starting location.
                var showDialog = fileName == null || folderFullPath == null;
                var oldExtension = isCsv ? FileExtensions.Csv : FileExtensions.Txt;
                var newExtension = isCsv ? FileExtensions.TLCsv : FileExtensions.TLTxt;
                // Filters use the description|pattern form that file dialogs expect, built from
                // the plain csv or txt extension.
                var filter = isCsv ? "CSV file (*" + oldExtension + ")| *" + oldExtension : "Text file (*" + oldExtension + ")| *" + oldExtension;
                var fileTLExtensionFilter = isCsv ? "TL C File (*" + newExtension + ")| *" + newExtension : "TL T File (*" + newExtension + ")| *" + newExtension;
                var charReplace = isCsv ? CharsToSequence.Csv : CharsToSequence.Txt;
                // The TL flag picks both the extension appended to fileName and the dialog filter;
                // the character set is chosen by isCsv alone.
                var extensionToSave = saveToTLFormat ? newExtension : oldExtension;

                try
                {
                    IOObject<string> responseOp = null;

                    if (showDialog)
                    {
                        var fileDialogData = ShowAndGetResultFromFileDialog(false,
                            saveToTLFormat ? fileTLExtensionFilter : filter, folderFullPath ?? string.Empty);

                        if (fileDialogData?.Result == true)
                        {
                            // The dialog's full path is used as returned; no extension is appended
                            // on this branch.
                            finalFileFullPath = fileDialogData.FileFullPath;
                            fileDialogData.FileFullPath.Replace(fileDialogData.FileName, string.Empty);
                            fileName = fileDialogData.FileName.Replace(extensionToSave, string.Empty);
                        }
                        else
                        {
                            // Aborted keeps the failure message and DialogType.Failure, with Data
                            // null because no path was chosen. A null FileDialogData, which the
                            // base implementation returns, also ends here.
                            return new IOObject<string>
                            {
                                Result = OpResult.Aborted,
                                Message = message,
                                DialogType = dialogType,
                                Data = finalFileFullPath
                            };
                        }
                    }
                    else
                    {
                        // The folder and the file name are joined with Path.Combine, so
                        // folderFullPath may end with a separator or not. For example, "C:\Data"
                        // with "report" and ".csv" gives "C:\Data\report.csv".
                        finalFileFullPath = Path.Combine(folderFullPath, fileName + extensionToSave);
                    }

                    // TL output passes each line, or the whole text, through
                    // CryptUtils.GetNewValue with the csv or txt character set. The read methods
                    // undo this with GetOriginalValue and the set chosen the same way, so both
                    // sides must agree on isCsv.
                    if (saveToTLFormat)
                    {
                        switch (content)
                        {
                            // IEnumerable<string> is tested first; a string is an
                            // IEnumerable<char>, not IEnumerable<string>, so plain text always
                            // falls through to the string case.
                            case IEnumerable<string> t:
                                var dataList = new List<string>();

                                foreach (var line in t)
                                {
                                    dataList.Add(CryptUtils.GetNewValue(line, charReplace));
                                }

                                responseOp = IOUtils.WriteStringLinesToFileFullPath(
                                    finalFileFullPath, dataList, overwrite, encodeBom);

                                break;
                            case string t:
                                var tValue = CryptUtils.GetNewValue(t, charReplace);
                                responseOp = IOUtils.WriteStringToFileFullPath(
                                    finalFileFullPath, tValue, overwrite, encodeBom);

                                break;
                        }
                    }
                    else
                    {
                        switch (content)
                        {
                            case IEnumerable<string> t:
                                // Copying into a List enumerates the sequence once inside the try,
                                // so an exception from a lazy sequence is caught like a write
                                // failure.
                                responseOp = IOUtils.WriteStringLinesToFileFullPath(finalFileFullPath, new List<string>(t),
                                    overwrite, encodeBom);

                                break;
                            case string t:
                                responseOp = IOUtils.WriteStringToFileFullPath(finalFileFullPath, t,
                                    overwrite, encodeBom);

                                break;
                        }
                    }

                    // IOUtils reports write failures through the returned IOObject; its Message
                    // becomes the error text that decides the outcome below.
                    if (responseOp?.Result != OpResult.Success)
                    {
                        exMessage = responseOp?.Message;
                    }
                }
                catch (Exception ex)
                {
                    exMessage = ex.Message;

                    // Cleanup runs only when the path was built from folder and name; a file
                    // picked in the dialog is left in place after an exception.
                    if (!showDialog && File.Exists(finalFileFullPath))
                    {
                        IOUtils.DeleteFileByFullPath(finalFileFullPath);
                    }
                }

                // Success rests only on whether error text was collected.
                if (exMessage == null)
                {
                    result = OpResult.Success;
                    message = MessageStrings.ExportDataSuccess;
                    dialogType = DialogType.Success;
                }
                else
                {
                    message += "\n" + exMessage;
                }
            }

            return new IOObject<string>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = finalFileFullPath
            };
        }

        /// <summary>
        /// Unlike the folder-and-name variant, format and TL encoding come from the extension of
        /// the path, no dialog is possible, and Data is the directory containing the file.
        /// </summary>
        private static IOObject<string> P_SaveTextFileByFullPath<T>(T content, string fileFullPath,
            AdvancedTextSettings advancedSettings = null) where T : class
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.ExportDataFailure;

            if (content != null)
            {
                var overwrite = true;
                var encodeBom = true;

                if (advancedSettings != null)
                {
                    overwrite = advancedSettings.Overwrite;
                    encodeBom = advancedSettings.EncodeBom;
                }

                string exMessage = null;
                // A null fileFullPath throws here, outside the try, so the exception reaches the
                // caller. The comparison uses the lowercased path, so an extension constant
                // containing uppercase letters would never match.
                var areCsvChars = fileFullPath.ToLower().EndsWith(FileExtensions.Csv) ||
                                  fileFullPath.ToLower().EndsWith(FileExtensions.TLCsv);
                // A TL csv path sets both flags, giving TL encoding with the csv character set; a
                // path with no known extension is written as plain text and uses the txt set.
                var useTLFormat = fileFullPath.ToLower().EndsWith(FileExtensions.TLTxt) ||
                                  fileFullPath.ToLower().EndsWith(FileExtensions.TLCsv);
                var charReplace = areCsvChars ? CharsToSequence.Csv : CharsToSequence.Txt;

                try
                {
                    IOObject<string> responseOp = null;

                    if (useTLFormat)
                    {
                        switch (content)
                        {
                            case IEnumerable<string> t:
                                var dataList = new List<string>();

                                foreach (var line in t)
                                {
                                    dataList.Add(CryptUtils.GetNewValue(line, charReplace));
                                }

                                responseOp = IOUtils.WriteStringLinesToFileFullPath(
                                    fileFullPath, dataList, overwrite, encodeBom);

                                break;
                            case string t:
                                var tValue = CryptUtils.GetNewValue(t, charReplace);
                                responseOp = IOUtils.WriteStringToFileFullPath(
                                    fileFullPath, tValue, overwrite, encodeBom);

                                break;
                        }
                    }
                    else
                    {
                        switch (content)
                        {
                            case IEnumerable<string> t:
                                responseOp = IOUtils.WriteStringLinesToFileFullPath(fileFullPath, new List<string>(t),
                                    overwrite, encodeBom);

                                break;
                            case string t:
                                responseOp = IOUtils.WriteStringToFileFullPath(fileFullPath, t,
                                    overwrite, encodeBom);

                                break;
                        }
                    }

                    if (responseOp?.Result != OpResult.Success)
                    {
                        exMessage = responseOp?.Message;
                    }
                }
                catch (Exception ex)
                {
                    exMessage = ex.Message;

                    // After an exception, any file found at fileFullPath is deleted.
                    if (File.Exists(fileFullPath))
                    {
                        IOUtils.DeleteFileByFullPath(fileFullPath);
                    }
                }

                if (exMessage == null)
                {
                    result = OpResult.Success;
                    message = MessageStrings.ExportDataSuccess;
                    dialogType = DialogType.Success;
                }
                else
                {
                    message += "\n" + exMessage;
                }
            }

            // Data is derived from the path string by Path.GetDirectoryName, whether or not the
            // write succeeded.
            return new IOObject<string>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = Path.GetDirectoryName(fileFullPath)
            };
        }

        /// <summary>
        /// T must be string or string[]; any other type reads nothing and comes back as Success
        /// with null Data.
        /// </summary>
        private IOObject<T> P_GetContentOfTextFileByFolderAndName<T>(string folderFullPath,
            string fileName = null, bool isCsv = false, bool openTLFormat = false) where T : class
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.DataRetrievalFailure;
            string exMessage = null;
            T exData = null;
            string finalFileFullPath = null;
            // As on save, a null fileName or folder opens the open-file dialog, which starts in
            // the folder when one is given.
            var showDialog = fileName == null || folderFullPath == null;
            var oldExtension = isCsv ? FileExtensions.Csv : FileExtensions.Txt;
            var newExtension = isCsv ? FileExtensions.TLCsv : FileExtensions.TLTxt;
            var filter = isCsv ? "CSV file (*" + oldExtension + ")| *" + oldExtension : "Text file (*" + oldExtension + ")| *" + oldExtension;
            var fileTLExtensionFilter = isCsv ? "TL C File (*" + newExtension + ")| *" + newExtension : "TL T File (*" + newExtension + ")| *" + newExtension;
            var charReplace = isCsv ? CharsToSequence.Csv : CharsToSequence.Txt;
            // Named as on save, but here it is the extension appended to fileName to build the
            // path that is read.
            var extensionToSave = openTLFormat ? newExtension : oldExtension;

            try
            {
                if (showDialog)
                {
                    var fileDialogData = ShowAndGetResultFromFileDialog(true,
                        openTLFormat ? fileTLExtensionFilter : filter, folderFullPath ?? string.Empty);

                    if (fileDialogData?.Result == true)
                    {
                        finalFileFullPath = fileDialogData.FileFullPath;
                        fileDialogData.FileFullPath.Replace(fileDialogData.FileName, string.Empty);
                        fileName = fileDialogData.FileName.Replace(extensionToSave, string.Empty);
                    }
                    else
                    {
                        return new IOObject<T>
                        {
                            Result = OpResult.Aborted,
                            Message = message,
                            DialogType = dialogType,
                            Data = exData
                        };
                    }
                }
                else
                {
                    // The path is joined as on save, so folderFullPath need not end with a
                    // directory separator.
                    finalFileFullPath = Path.Combine(folderFullPath, fileName + extensionToSave);
                }

                // A missing file is not an error: exMessage stays null, so the result is Success
                // with Data null, and callers must check Data as well as Result.
                if (File.Exists(finalFileFullPath))
                {
                    if (typeof(T) == typeof(string[]))
                    {
                        exData = IOUtils.GetStringLinesFromFileFullPath(finalFileFullPath) as T;

                        // Each line is decoded on its own with GetOriginalValue, mirroring the
                        // per-line GetNewValue used when lines were saved in TL format.
                        if (openTLFormat)
                        {
                            var dataList = new List<string>();

                            foreach (var line in exData as string[])
                            {
                                dataList.Add(CryptUtils.GetOriginalValue(line, charReplace));
                            }

                            exData = dataList.ToArray() as T;
                        }
                    }
                    else if (typeof(T) == typeof(string))
                    {
                        exData = IOUtils.GetStringFromFileFullPath(finalFileFullPath) as T;

                        if (openTLFormat)
                        {
                            // Whole-text decoding mirrors the single-string TL save; text saved as
                            // lines and read back as one string is decoded as a single value
                            // instead.
                            exData = CryptUtils.GetOriginalValue(exData as string, charReplace) as T;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exMessage = ex.Message;
                // Any partly read or decoded data is dropped, so a failed read never returns
                // content.
                exData = null;
            }

            // A dialog that returned a path for a missing file also reaches here as Success with
            // null Data.
            if (exMessage == null)
            {
                result = OpResult.Success;
                message = MessageStrings.DataRetrievalSuccess;
                dialogType = DialogType.Success;
            }
            else
            {
                message += "\n" + exMessage;
            }

            return new IOObject<T>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = exData
            };
        }

        /// <summary>
        /// Same reading rules as P_GetContentOfTextFileByFolderAndName, but csv versus txt and TL
        /// decoding are chosen from the extension instead of flags.
        /// </summary>
        private static IOObject<T> P_GetContentOfTextFileByFullPath<T>(string fileFullPath) where T : class
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.DataRetrievalFailure;
            string exMessage = null;
            T exData = null;

            // A null fileFullPath throws here, before the try, instead of producing a failed
            // IOObject.
            var areCsvChars = fileFullPath.ToLower().EndsWith(FileExtensions.Csv) ||
                              fileFullPath.ToLower().EndsWith(FileExtensions.TLCsv);
            var useTLFormat = fileFullPath.ToLower().EndsWith(FileExtensions.TLCsv) ||
                              fileFullPath.ToLower().EndsWith(FileExtensions.TLTxt);
            var charReplace = areCsvChars ? CharsToSequence.Csv : CharsToSequence.Txt;

            try
            {
                if (File.Exists(fileFullPath))
                {
                    if (typeof(T) == typeof(string[]))
                    {
                        exData = IOUtils.GetStringLinesFromFileFullPath(fileFullPath) as T;

                        if (useTLFormat)
                        {
                            var dataList = new List<string>();

                            foreach (var line in exData as string[])
                            {
                                dataList.Add(CryptUtils.GetOriginalValue(line, charReplace));
                            }

                            exData = dataList.ToArray() as T;
                        }
                    }
                    else if (typeof(T) == typeof(string))
                    {
                        exData = IOUtils.GetStringFromFileFullPath(fileFullPath) as T;

                        if (useTLFormat)
                        {
                            exData = CryptUtils.GetOriginalValue(exData as string, charReplace) as T;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exMessage = ex.Message;
                exData = null;
            }

            if (exMessage == null)
            {
                result = OpResult.Success;
                message = MessageStrings.DataRetrievalSuccess;
                dialogType = DialogType.Success;
            }
            else
            {
                message += "\n" + exMessage;
            }

            return new IOObject<T>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = exData
            };
        }

        /// <summary>
        /// Data is the file path reported by SerializeHandler; errors come back through its
        /// exMessage out parameter, not as exceptions caught here.
        /// </summary>
        private IOObject<string> P_SerializeFileByFolderAndName<T>(bool isJson, T instance, string folderFullPath,
            string fileName = null, bool saveToTLFormat = false,
            AdvancedSerializationSettings advancedSettings = null) where T : class
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.ExportDataFailure;
            string finalFileFullPath = null;

            // A null instance gives Failure with the no-data text appended, and SerializeHandler
            // is not called.
            if (instance != null)
            {
                string exMessage;
                var isCollection = false;
                var omitXmlDeclaration = false;
                var encodeBom = true;

                if (advancedSettings != null)
                {
                    isCollection = advancedSettings.WriteIndented;
                    omitXmlDeclaration = advancedSettings.WriteIndented;
                    encodeBom = advancedSettings.EncodeBom;
                }

                // Both calls receive the TL flag and the BOM setting; only the JSON call also
                // receives isCollection and omitXmlDeclaration.
                if (isJson)
                {
                    finalFileFullPath = SerializeHandler.SerializeToJsonByFolderAndName(instance, folderFullPath,
                        fileName, out exMessage, saveToTLFormat, isCollection, omitXmlDeclaration, encodeBom);
                }
                else
                {
                    finalFileFullPath = SerializeHandler.SerializeToXmlByFolderAndName(instance, folderFullPath,
                        fileName, out exMessage, saveToTLFormat, encodeBom);
                }

                // No error with a null path is treated as Aborted, with a null Message and
                // DialogType.Info, so callers that show Message must allow null; any error text
                // means Failure.
                if (exMessage == null)
                {
                    if (finalFileFullPath != null)
                    {
                        result = OpResult.Success;
                        message = MessageStrings.ExportDataSuccess;
                        dialogType = DialogType.Success;
                    }
                    else
                    {
                        result = OpResult.Aborted;
                        message = null;
                        dialogType = DialogType.Info;
                    }
                }
                else
                {
                    message += "\n" + exMessage;
                }
            }
            else
            {
                message += "\n" + MessageStrings.NoDataToExport;
            }

            return new IOObject<string>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = finalFileFullPath
            };
        }

        /// <summary>
        /// The target path is passed through unchanged, success rests on exMessage alone, and Data
        /// is the directory part of fileFullPath.
        /// </summary>
        private IOObject<string> P_SerializeFileByFullPath<T>(T instance, string fileFullPath,
            AdvancedSerializationSettings advancedSettings = null) where T : class
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.ExportDataFailure;
            string exMessage;
            // The extension is checked before the instance check, so a null fileFullPath throws
            // even when instance is null; a path not ending in Json or TLJson is written as XML.
            var isJson = fileFullPath.ToLower().EndsWith(FileExtensions.Json) || fileFullPath.ToLower().EndsWith(FileExtensions.TLJson);

            if (instance != null)
            {
                var isCollection = false;
                var omitXmlDeclaration = false;
                var encodeBom = true;

                if (advancedSettings != null)
                {
                    isCollection = advancedSettings.WriteIndented;
                    omitXmlDeclaration = advancedSettings.WriteIndented;
                    encodeBom = advancedSettings.EncodeBom;
                }

                if (isJson)
                {
                    SerializeHandler.SerializeToJsonByFullPath(instance, fileFullPath, out exMessage, isCollection,
                        omitXmlDeclaration, encodeBom);
                }
                else
                {
                    SerializeHandler.SerializeToXmlByFullPath(instance, fileFullPath, out exMessage, encodeBom);
                }

                if (exMessage == null)
                {
                    result = OpResult.Success;
                    message = MessageStrings.ExportDataSuccess;
                    dialogType = DialogType.Success;
                }
                else
                {
                    message += "\n" + exMessage;
                }
            }
            else
            {
                message += "\n" + MessageStrings.NoDataToExport;
            }

            return new IOObject<string>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = Path.GetDirectoryName(fileFullPath)
            };
        }

        /// <summary>
        /// There is no null check on the inputs; success rests on exMessage alone, and Data is
        /// whatever SerializeHandler returned, which may be null.
        /// </summary>
        private IOObject<T> P_DeserializeFileByFolderAndName<T>(bool isJson, string folderFullPath,
            string fileName = null, bool openTLFormat = false) where T : class
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.DataRetrievalFailure;
            string exMessage;
            T exInstance;

            if (isJson)
            {
                exInstance = SerializeHandler.DeserializeFromJsonByFolderAndName<T>(folderFullPath,
                    fileName, out exMessage, openTLFormat);
            }
            else
            {
                exInstance = SerializeHandler.DeserializeFromXmlByFolderAndName<T>(folderFullPath,
                    fileName, out exMessage, openTLFormat);
            }

            if (exMessage == null)
            {
                result = OpResult.Success;
                message = MessageStrings.DataRetrievalSuccess;
                dialogType = DialogType.Success;
            }
            else
            {
                message += "\n" + exMessage;
            }

            return new IOObject<T>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = exInstance
            };
        }

        /// <summary>
        /// Only the path is passed, so any TL handling is left to SerializeHandler; a null
        /// fileFullPath throws at the extension check below.
        /// </summary>
        private IOObject<T> P_DeserializeFileByFullPath<T>(string fileFullPath) where T : class
        {
            var result = OpResult.Failure;
            var dialogType = DialogType.Failure;
            var message = MessageStrings.DataRetrievalFailure;
            string exMessage;
            T exInstance;

            // Matching uses the lowercased path, as in the other full-path methods, so mixed-case
            // JSON extensions still select the JSON reader.
            if (fileFullPath.ToLower().EndsWith(FileExtensions.Json) || fileFullPath.ToLower().EndsWith(FileExtensions.TLJson))
            {
                exInstance = SerializeHandler.DeserializeFromJsonByFullPath<T>(fileFullPath, out exMessage);
            }
            else
            {
                exInstance = SerializeHandler.DeserializeFromXmlByFullPath<T>(fileFullPath, out exMessage);
            }

            if (exMessage == null)
            {
                result = OpResult.Success;
                message = MessageStrings.DataRetrievalSuccess;
                dialogType = DialogType.Success;
            }
            else
            {
                message += "\n" + exMessage;
            }

            return new IOObject<T>
            {
                Result = result,
                Message = message,
                DialogType = dialogType,
                Data = exInstance
            };
        }

        /// <summary>
        /// The base version returns null, which P_GetFolderPathSelectedByUser reports as Failure;
        /// an override supplies the actual folder picker and returns the chosen path.
        /// </summary>
        public virtual string GetFolderPathSelectedByUser(string initialDirectory)
        {
            return null;
        }

        /// <summary>
        /// isOpenFileDialog is true for reads and false for saves. Returning null here makes every
        /// dialog-driven text save or read end as Aborted; an override must return a FileDialogData
        /// whose Result, FileFullPath and FileName are set when the user confirms.
        /// </summary>
        public virtual FileDialogData ShowAndGetResultFromFileDialog(bool isOpenFileDialog, string filter,
            string initialDirectory)
        {
            return null;
        }
    }
}
