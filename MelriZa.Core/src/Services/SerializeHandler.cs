using System;
using System.IO;
using System.Xml.Serialization;

using MelriZa.Resources.Constants;
using MelriZa.Utils;
using MelriZa.Enums;
using MelriZa.Model.Dtos.IO;
using MelriZa.Abstractions.Interfaces.UI.Windows;

namespace MelriZa.Services
{
    /// <summary>
    /// Class that handles the XML serialization to Stream
    /// </summary>
    public class SerializeHandler
    {
        #region Read-only fields

        /// <summary>
        /// Supplies the file dialog used when a folder or file name is missing; the instance
        /// methods that show a dialog depend on it being set.
        /// </summary>
        protected readonly LocalDataHandler LocalDataHandler;

        #endregion

        /// <summary>
        /// Constructor that receives an external data handler
        /// </summary>
        /// <param name="dataHandler"></param>
        public SerializeHandler(LocalDataHandler dataHandler)
        {
            LocalDataHandler = dataHandler;
        }

        #region XML Methods

        /// <summary>
        /// Serializes an object to an XML file. If file does not exist creates a file 
        /// by a Save As procedure (shows a STL save file dialog)
        /// </summary>
        public string SerializeToXmlByFolderAndName<T>(T instance, string folderFullPath, string fileName, out string failureMessage, bool saveToTLFormat = false, bool encodeBom = true) where T : class
        {
            // Returns the full path written or chosen, or null when the user cancels the dialog;
            // errors are reported only through failureMessage, never thrown.
            return P_SerializeToXmlByFolderAndName(instance, folderFullPath, fileName, out failureMessage, saveToTLFormat, encodeBom);
        }

        /// <summary>
        /// Serializes an object to an XML file by its full path
        /// </summary>
        public void SerializeToXmlByFullPath<T>(T instance, string fileFullPath, out string failureMessage, bool encodeBom = true) where T : class
        {
            // The scrambled format is chosen from the path itself: a path ending in the TL
            // extension is scrambled after writing, any other path stays plain XML.
            P_SerializeToXmlByFullPath(instance, fileFullPath, out failureMessage, encodeBom);
        }

        /// <summary>
        /// Deserializes an object from an XML file. If file does not exist 
        /// shows an STL open file dialog
        /// </summary>
        public T DeserializeFromXmlByFolderAndName<T>(string folderFullPath, string fileName, out string failureMessage, bool openTLFormat = false) where T : class
        {
            // Returns null both on cancel and on failure; only failureMessage tells them apart.
            return P_DeserializeFromXmlByFolderAndName<T>(folderFullPath, fileName, out failureMessage, openTLFormat);
        }

        /// <summary>
        /// Deserializes an object from an XML file by its full path
        /// </summary>
        public T DeserializeFromXmlByFullPath<T>(string fileFullPath, out string failureMessage) where T : class
        {
            return P_DeserializeFromXmlByFullPath<T>(fileFullPath, out failureMessage);
        }

        #endregion XML Methods

        #region JSON Methods

        /// <summary>
        /// Serializes an object to an JSON file. If file does not exist creates a file 
        /// by a Save As procedure (shows a STL save file dialog)
        /// </summary>
        public virtual string SerializeToJsonByFolderAndName<T>(T instance, string folderFullPath, string fileName, out string failureMessage, bool saveToTLFormat = false, bool unsafeScapingFormating = false, bool writeIndented = false, bool encodeBom = true) where T : class
        {
            // JSON support here always returns null and an empty message; a derived class has to
            // override these methods to get any JSON output.
            failureMessage = default(string);

            return default(string);
        }

        /// <summary>
        /// Serializes an object to an JSON file by its full path
        /// </summary>
        public virtual void SerializeToJsonByFullPath<T>(T instance, string fileFullPath, out string failureMessage, bool unsafeScapingFormating = false, bool writeIndented = false, bool encodeBom = true) where T : class
        {
            failureMessage = default(string);
        }

        /// <summary>
        /// Deserializes an object from an JSON file. If file does not exist 
        /// shows an STL open file dialog
        /// </summary>
        public virtual T DeserializeFromJsonByFolderAndName<T>(string folderFullPath, string fileName, out string failureMessage, bool openTLFormat = false) where T : class
        {
            failureMessage = default(string);

            return default(T);
        }

        /// <summary>
        /// Deserializes an object from an JSON file by its full path
        /// </summary>
        public virtual T DeserializeFromJsonByFullPath<T>(string fileFullPath, out string failureMessage) where T : class
        {
            failureMessage = default(string);

            return default(T);
        }

        #endregion JSON Methods

        #region Private XML Serialization Private Static Operation Methods

        /// <summary>
        /// Serializes an object by its folder and name
        /// </summary>
        private string P_SerializeToXmlByFolderAndName<T>(T instance, string folderFullPath, string fileName, out string failureMessage, bool saveToTLFormat = false, bool encodeBom = true) where T : class
        {
            failureMessage = default(string);
            string fullPathToFile = default(string);
            // A null folder or a null file name sends the call through the save dialog; an empty
            // string does not, and is joined into the path as is.
            var isSaveAsNeeded = fileName == default(string) || folderFullPath == default(string);
            var extension = saveToTLFormat ? FileExtensions.TLXml : FileExtensions.Xml;
            bool isSerialized = instance == default(T);

            try
            {
                string targetFolder;

                if (isSaveAsNeeded)
                {
                    // The filter string follows the "label|pattern" form the dialog expects, so it
                    // has to stay in step with the extension picked above.
                    var fileDialogData = LocalDataHandler.ShowAndGetResultFromFileDialog(false, saveToTLFormat ? "TL X File (*" + FileExtensions.TLXml + ")| *" + FileExtensions.TLXml : "Xml (*" + FileExtensions.Xml + ")| *" + FileExtensions.Xml, folderFullPath ?? string.Empty);
                    if (fileDialogData != default(FileDialogData))
                    {
                        if(fileDialogData.Result == true)
                        {
                            fullPathToFile = fileDialogData.FileFullPath;
                            // The folder is found by removing the file name from the full path;
                            // this strips every occurrence of that text, not only the trailing
                            // one.
                            targetFolder = fileDialogData.FileFullPath.Replace(fileDialogData.FileName, string.Empty);

                            // The extension is stripped so that later steps can rebuild the path
                            // as folder + name + extension in one place.
                            fileName = fileDialogData.FileName.Replace(extension, string.Empty);
                        }
                        else
                        {
                            return fullPathToFile;
                        }
                    }
                    else
                    {
                        return fullPathToFile;
                    }
                }
                else
                {
                    // The folder is joined to the name with Path.Combine, so it may end with a
                    // separator or not.
                    fullPathToFile = Path.Combine(folderFullPath, fileName + extension);
                    targetFolder = folderFullPath;
                }

                // A null instance writes nothing, but the path is still returned and the
                // scrambling step still runs if the file is already there.
                // The XML is made before the file is touched, so a failure to serialize leaves an
                // existing file as it was.
                if (instance != default(T))
                {
                    var buffer = new MemoryStream();
                    new XmlSerializer(typeof(T)).Serialize(buffer, instance);
                    isSerialized = true;
                    File.WriteAllBytes(fullPathToFile, buffer.ToArray());
                }

                IOObject<string> result = null;
                // Scrambling works on the finished file: the plain XML is written first, then read
                // back, transformed, and written over it again.
                if (saveToTLFormat && File.Exists(fullPathToFile))
                {
                    string newContent = CryptUtils.GetNewValue(IOUtils.GetStringFromFileFullPath(fullPathToFile), CharsToSequence.Xml);
                    result = IOUtils.WriteStringToFileFullPath(Path.Combine(targetFolder, fileName + extension), newContent, true, encodeBom);
                }

                // For plain XML, result stays null and so does its Message, which leaves
                // failureMessage null on success.
                if (result?.Result != OpResult.Success)
                {
                    failureMessage = result?.Message;
                }
            }
            catch (Exception e)
            {
                failureMessage = e.Message;

                // in case that fails but the document already was created, deletes the file
                if (!isSaveAsNeeded && isSerialized && File.Exists(fullPathToFile))
                {
                    IOUtils.DeleteFileByFullPath(fullPathToFile);
                }
            }

            return fullPathToFile;
        }

        /// <summary>
        /// Serializes an object by its full path
        /// </summary>
        private static void P_SerializeToXmlByFullPath<T>(T instance, string fileFullPath, out string failureMessage, bool encodeBom = true) where T : class
        {
            failureMessage = default(string);

            // The match is case-insensitive on the path only, so the TL extension constant has to
            // be lower case for this to detect it.
            bool isFormatTLXml = fileFullPath.ToLower().EndsWith(FileExtensions.TLXml);
            bool isSerialized = instance == default(T);

            try
            {
                // The XML is made before the file is touched, so a failure to serialize leaves an
                // existing file as it was.
                if (instance != default(T))
                {
                    var buffer = new MemoryStream();
                    new XmlSerializer(typeof(T)).Serialize(buffer, instance);
                    isSerialized = true;
                    File.WriteAllBytes(fileFullPath, buffer.ToArray());
                }

                IOObject<string> result = null;
                if (isFormatTLXml && File.Exists(fileFullPath))
                {
                    string newContent = CryptUtils.GetNewValue(IOUtils.GetStringFromFileFullPath(fileFullPath), CharsToSequence.Xml);
                    result = IOUtils.WriteStringToFileFullPath(fileFullPath, newContent, true, encodeBom);
                }

                if (result?.Result != OpResult.Success)
                {
                    failureMessage = result?.Message;
                }
            }
            catch (Exception e)
            {
                failureMessage = e.Message;

                // A failure after serializing deletes the target file, including one that existed
                // before this call.
                if (isSerialized && File.Exists(fileFullPath))
                {
                    IOUtils.DeleteFileByFullPath(fileFullPath);
                }
            }
        }

        /// <summary>
        /// Deserializes an object by its folder and name
        /// </summary>
        private T P_DeserializeFromXmlByFolderAndName<T>(string folderFullPath, string fileName, out string failureMessage, bool openTLFormat = false) where T : class
        {
            failureMessage = default(string);
            T result = default(T);

            string fullPathToFile = default(string);
            // As with saving, only a null folder or name opens the dialog; an empty string is used
            // as it is.
            var isOpenAsNeeded = fileName == default(string) || folderFullPath == default(string);

            var extension = openTLFormat ? FileExtensions.TLXml : FileExtensions.Xml;

            try
            {
                if (isOpenAsNeeded)
                {
                    var fileDialogData = LocalDataHandler.ShowAndGetResultFromFileDialog(true, openTLFormat ? "TL X File (*" + FileExtensions.TLXml + ")| *" + FileExtensions.TLXml : "Xml (*" + FileExtensions.Xml + ")| *" + FileExtensions.Xml, folderFullPath ?? string.Empty);
                    if (fileDialogData != default(FileDialogData))
                    {
                        if (fileDialogData.Result == true)
                        {
                            fullPathToFile = fileDialogData.FileFullPath;
                            // This folder value is never read afterwards; only fullPathToFile is
                            // used to load.
                            var folder = fileDialogData.FileFullPath.Replace(fileDialogData.FileName, string.Empty);

                            fileName = fileDialogData.FileName.Replace(extension, string.Empty);
                        }
                        else
                        {
                            return result;
                        }
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    fullPathToFile = Path.Combine(folderFullPath, fileName + extension);
                }

                // Create a new file stream for reading the XML file
                if (File.Exists(fullPathToFile))
                {
                    // Reads the file contents to a string
                    string readLockedFileContents = IOUtils.GetStringFromFileFullPath(fullPathToFile);
                    // An empty or missing file yields null with no failureMessage set.
                    if (!string.IsNullOrEmpty(readLockedFileContents))
                    {
                        if (openTLFormat)
                        {
                            // The file is unscrambled before parsing, so a plain XML file opened
                            // with openTLFormat set will usually fail to parse and be handled by
                            // the catch below.
                            var deserialized = CryptUtils.GetOriginalValue(readLockedFileContents, CharsToSequence.Xml);

                            using (StringReader reader = new StringReader(deserialized))
                            {
                                // XmlSerializer throws on malformed content; "as T" gives null if
                                // the root element maps to a different type.
                                result = !string.IsNullOrEmpty(deserialized) ? new XmlSerializer(typeof(T)).Deserialize(reader) as T : default(T);
                            }
                        }
                        else
                        {
                            using (FileStream fs = new FileStream(fullPathToFile, FileMode.Open, FileAccess.Read))
                            {
                                result = !File.Exists(fullPathToFile) ? default(T) : new XmlSerializer(typeof(T)).Deserialize(fs) as T;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                failureMessage = e.Message;

                result = default(T);

                // A file that fails to read or parse is deleted when its path came from the
                // caller; a file picked in the dialog is left in place.
                if (!isOpenAsNeeded && File.Exists(fullPathToFile))
                {
                    IOUtils.DeleteFileByFullPath(fullPathToFile);
                }
            }

            return result;
        }

        /// <summary>
        /// Deserializes an object by its full path
        /// </summary>
        private static T P_DeserializeFromXmlByFullPath<T>(string fileFullPath, out string failureMessage) where T : class
        {
            failureMessage = default(string);
            T result = default(T);

            bool isFormatTLXml = fileFullPath.ToLower().EndsWith(FileExtensions.TLXml);

            try
            {
                // Create a new file stream for reading the XML file
                if (File.Exists(fileFullPath))
                {
                    string readLockedFileContents = IOUtils.GetStringFromFileFullPath(fileFullPath);
                    if (!string.IsNullOrEmpty(readLockedFileContents))
                    {
                        if (isFormatTLXml)
                        {
                            var deserialized = CryptUtils.GetOriginalValue(readLockedFileContents, CharsToSequence.Xml);
                            using (StringReader reader = new StringReader(deserialized))
                            {
                                result = !string.IsNullOrEmpty(deserialized) ? new XmlSerializer(typeof(T)).Deserialize(reader) as T : default(T);
                            }
                        }
                        else
                        {
                            using (FileStream fs = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read))
                            {
                                result = !File.Exists(fileFullPath) ? default(T) : new XmlSerializer(typeof(T)).Deserialize(fs) as T;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                failureMessage = e.Message;

                result = default(T);

                // A read or parse failure leaves the file in place and is reported through
                // failureMessage.
            }

            return result;
        }

        #endregion Private XML Serialization Private Static Operation Methods
    }
}
