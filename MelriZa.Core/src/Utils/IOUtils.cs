/*
 * Wraps common file, folder and process operations: listing and deleting files by name or
 * extension, reading and writing text, and moving, copying and opening files and folders. Some
 * methods let exceptions propagate. CreateFolderByPath and OpenFolderByPath return the exception
 * message instead of throwing, and the two write methods report success or failure in an IOObject.
 * The read methods return null when the file is missing rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using MelriZa.Enums;
using MelriZa.Model.Dtos.IO;

namespace MelriZa.Utils {
    /// <summary>
    /// Helpful input and output operations set.
    /// </summary>
    public static class IOUtils {
        /// <summary>
        /// Uses the system hyperlink opener to open the address as a hyperlink on Windows.
        /// </summary>
        /// <param name="address">Address to be opened as a hyperlink.</param>
        public static void OpenHyperlink(string address) {
            // UseShellExecute makes the system open the address with its default handler instead
            // of starting it as an executable.
            Process.Start(new ProcessStartInfo(address) { UseShellExecute = true });
        }

        /// <summary>
        /// With no file name, every file directly in the folder is returned; with a name, the
        /// result holds only the file whose name matches exactly, or is empty when none does.
        /// </summary>
        public static HashSet<FileInfo> GetFiles(string directoryPath, string fileNameWithExtension = null) {
            var dirInfo = new DirectoryInfo(directoryPath);
            var fileInfos = new HashSet<FileInfo>();
            foreach (var fileInfo in dirInfo.GetFiles()) {
                // Non-matching names are skipped, and the first exact match ends the loop, since a
                // folder holds at most one file of that name.
                if (fileNameWithExtension != null && fileInfo.Name != fileNameWithExtension) continue;
                if (fileNameWithExtension != null && fileInfo.Name == fileNameWithExtension) {
                    fileInfos.Add(fileInfo);
                    break;
                }
                fileInfos.Add(fileInfo);
            }
            return fileInfos;
        }

        public static void OpenFile(string fileNameWithExtension, byte[] resource) {
            // The file is written to the user's Documents folder, and WriteAllBytes replaces any
            // existing file of the same name before it is started.
            var destFilePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\" + fileNameWithExtension;
            File.WriteAllBytes(destFilePath, resource);
            Process.Start(destFilePath);
        }

        /// <summary>
        /// Fetches all files from the passed directory of dotted extension.
        /// </summary>
        /// <param name="directoryPath">Path to the directory with the files.</param>
        /// <param name="extension">File extension with a preceding dot. (ex: '.dotext').</param>
        /// <param name="fileName">File name if desired to narrow the result to a single file.</param>
        /// <returns>Hashset of the fetched files.</returns>
        public static HashSet<FileInfo> GetFilesOfExtension(string directoryPath, string extension, string fileName = null) {
            var dirInfo = new DirectoryInfo(directoryPath);
            var fileInfos = new HashSet<FileInfo>();
            // The search pattern narrows the listing to the extension. fileName is given without
            // the extension, which is appended before comparing, so fileName "plan" with ".txt"
            // matches only plan.txt.
            foreach (var fileInfo in dirInfo.GetFiles("*" + extension)) {
                if (fileName != null && fileInfo.Name != fileName + extension) continue;
                if (fileName != null &&
                    fileInfo.Name == fileName + extension) {
                    fileInfos.Add(fileInfo);
                    break;
                }
                fileInfos.Add(fileInfo);
            }
            return fileInfos;
        }

        /// <summary>
        /// Deletes all files from the passed directory of dotted extension.
        /// </summary>
        /// <param name="directoryPath">Path to the directory with the files.</param>
        /// <param name="extension">File extension with a preceding dot. (ex: '.dotext').</param>
        /// <param name="fileName">File name if desired to narrow the result to a single file.</param>
        public static void DeleteFilesOfExtension(string directoryPath, string extension, string fileName = null) {
            var dirInfo = new DirectoryInfo(directoryPath);
            var fileInfos = new HashSet<FileInfo>();
            // Targets are gathered with the same rules as GetFilesOfExtension and deleted only
            // after the listing is complete.
            foreach (var fileInfo in dirInfo.GetFiles("*" + extension)) {
                if (fileName != null && fileInfo.Name != fileName + extension) continue;
                if (fileName != null && fileInfo.Name == fileName + extension) {
                    fileInfos.Add(fileInfo);
                    break;
                }
                fileInfos.Add(fileInfo);
            }
            foreach (var fileInfo in fileInfos) {
                fileInfo?.Delete();
            }
        }

        public static string ChangeFilePathExtension(string fileStringWithExtension, string newExtensionWithDot) {
            // Cuts at the last dot, so "report.old.txt" with ".csv" gives "report.old.csv"; a name
            // with no dot comes back unchanged.
            int index = fileStringWithExtension.LastIndexOf('.');
            if (index != -1) return fileStringWithExtension.Substring(0, index) + newExtensionWithDot;
            return fileStringWithExtension;
        }

        public static void MoveFileByFullPath(string oldFileFullPath, string newFileFullPath) {
            File.Move(oldFileFullPath, newFileFullPath);
        }

        public static void CopyFileByFullPath(string oldFileFullPath, string newFileFullPath, bool overwrite = true) {
            File.Copy(oldFileFullPath, newFileFullPath, overwrite);
        }

        public static void DeleteFileByFullPath(string fileFullPath) {
            File.Delete(fileFullPath);
        }

        public static void DeleteFolderByFullPath(string folderFullPath, bool deleteSubfolders) {
            Directory.Delete(folderFullPath, deleteSubfolders);
        }

        /// <summary>
        /// Returns null when the folder already exists or was created, and the exception message
        /// when creation fails.
        /// </summary>
        public static string CreateFolderByPath(string folderFullPath) {
            string result = null;
            try {
                if (!Directory.Exists(folderFullPath)) {
                    Directory.CreateDirectory(folderFullPath);
                }
            } catch (Exception exception) {
                result = exception.Message;
            }
            return result;
        }

        public static string OpenFolderByPath(string folderFullPath) {
            string result = null;
            try {
                // The path is wrapped in quotes so that one containing spaces reaches Explorer as
                // a single argument; a null result means the process started.
                Process.Start(Environment.GetEnvironmentVariable("WINDIR") + "\\explorer.exe", "\"" + folderFullPath + "\"");
            } catch (Exception exception) {
                result = exception.Message;
            }
            return result;
        }

        /// <summary>
        /// Data carries the file's directory on success and stays null on failure, where Result is
        /// Failure and Message holds the exception text.
        /// </summary>
        public static IOObject<string> WriteStringToFileFullPath(string fileFullPath, string content, bool overwrite = true, bool encodeBom = true) {
            OpResult result = OpResult.Success;
            string message = null;
            string directoryPath = null;
            try {
                // encodeBom decides whether the UTF-8 encoding emits a byte order mark.
                var encoding = new UTF8Encoding(encodeBom);
                if (overwrite) {
                    File.WriteAllText(fileFullPath, content, encoding);
                } else {
                    // Appending adds a trailing newline so that successive calls put each content
                    // on its own line, while overwriting writes the content exactly as given.
                    File.AppendAllText(fileFullPath, content + Environment.NewLine, encoding);
                }
                directoryPath = Path.GetDirectoryName(fileFullPath);
            } catch (Exception exception) {
                result = OpResult.Failure;
                message = exception.Message;
            }
            return new IOObject<string> { Result = result, Message = message, Data = directoryPath };
        }

        public static string GetStringFromFileFullPath(string fileFullPath) {
            // A missing file yields null rather than an exception; ReadAllText detects the
            // encoding from any byte order mark.
            if (File.Exists(fileFullPath)) return File.ReadAllText(fileFullPath);
            else return null;
        }

        /// <summary>
        /// Follows the same result and encoding rules as WriteStringToFileFullPath; both branches
        /// end each line with a newline, so appended lines need no separator.
        /// </summary>
        public static IOObject<string> WriteStringLinesToFileFullPath(string fileFullPath, IEnumerable<string> lines, bool overwrite = true, bool encodeBom = true) {
            OpResult result = OpResult.Success;
            string message = null;
            string directoryPath = null;
            try {
                var encoding = new UTF8Encoding(encodeBom);
                if (overwrite) {
                    File.WriteAllLines(fileFullPath, lines, encoding);
                } else {
                    File.AppendAllLines(fileFullPath, lines, encoding);
                }
                directoryPath = Path.GetDirectoryName(fileFullPath);
            } catch (Exception exception) {
                result = OpResult.Failure;
                message = exception.Message;
            }
            return new IOObject<string> { Result = result, Message = message, Data = directoryPath };
        }

        public static string[] GetStringLinesFromFileFullPath(string fileFullPath) {
            // Null signals a missing file, as distinct from the empty array returned for an empty
            // file.
            if (File.Exists(fileFullPath)) return File.ReadAllLines(fileFullPath);
            else return null;
        }
    }
}
