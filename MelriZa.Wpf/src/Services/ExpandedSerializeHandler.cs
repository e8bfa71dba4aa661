using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Enums;
using MelriZa.Model.Dtos.IO;
using MelriZa.Resources.Constants;
using MelriZa.Utils;

namespace MelriZa.Services
{
    /// <summary>
    /// Servicio proveedor de utilidades relacionadas con la exportación e importación
    /// de información en la aplicación.
    /// </summary>
    public class ExpandedSerializeHandler : SerializeHandler
    {
		public ExpandedSerializeHandler(LocalDataHandler dataHandler) : base(dataHandler)
		{

		}

		#region Public Methods

        /// <summary>
        /// Serializa la clase instanciada (que recibe como parámetro de entrada) en formato Json
        /// y guarda el fichero en la carpeta de ruta completa proporcionada, con el nombre indicado y
        /// la extensión especificada.Si el fileName o la ruta completa de seguridad de carpeta son nulos,
        /// se abrirá un diálogo para seleccionar la ruta del fichero Json.
        /// </summary>
        /// <typeparam name="T">Tipo de instancia a serializar</typeparam>
        /// <returns>Ruta completa del fichero serializado (String)</returns>
        public override string SerializeToJsonByFolderAndName<T>(T instance, string folderFullPath, string fileName, out string failureMessage,
			bool saveToTLFormat = false, bool unsafeScapingFormating = false, bool writeIndented = false, bool encodeBom = true) => P_SerializeToJsonByFolderAndName(instance, folderFullPath, fileName, out failureMessage,
																															saveToTLFormat, unsafeScapingFormating, writeIndented, encodeBom);

        /// <summary>
        /// Serializa la clase instanciada (que recibe como parámetro de entrada) en formato Json
        /// y guarda el fichero en la carpeta de ruta completa y con el nombre de fichero (con extensión)
        /// proporcionados.
        /// </summary>
        /// <typeparam name="T">Tipo de instancia a serializar</typeparam>
        public override void SerializeToJsonByFullPath<T>(T instance, string fileFullPath, out string failureMessage,
			bool unsafeScapingFormating = false, bool writeIndented = false, bool encodeBom = true) => P_SerializeToJsonByFullPath(instance, fileFullPath, out failureMessage,
																																unsafeScapingFormating, writeIndented, encodeBom);

        /// <summary>
        /// Deserializa un fichero Json, indicando el nombre del fichero y la ruta de la carpeta donde se encuentra. Si el fileName y la ruta
        /// de carpeta no se indican, se abrirá un diálogo para seleccionar la ruta del fichero Json.
        /// </summary>
        /// <typeparam name="T">Tipo de datos serializado y retornado</typeparam>
        /// <returns>Clase con información serializada (Instancia de tipo)</returns>
        public override T DeserializeFromJsonByFolderAndName<T>(string folderFullPath, string fileName, out string failureMessage,
			bool openTLFormat = false) => P_DeserializeFromJsonByFolderAndName<T>(folderFullPath, fileName, out failureMessage, openTLFormat);

		/// <summary>
		/// Deserializa un fichero Json, indicando la ruta completa del fichero (con su nombre y extensión).
		/// </summary>
		/// <typeparam name="T">Tipo de datos serializado y retornado</typeparam>
		/// <returns>Clase con información serializada (Instancia de tipo)</returns>
		public override T DeserializeFromJsonByFullPath<T>(string fileFullPath, out string failureMessage) => P_DeserializeFromJsonByFullPath<T>(fileFullPath, out failureMessage);

		#endregion

		#region ProtectedMethods

		/// <summary>
        /// Serializa la clase instanciada (que recibe como parámetro de entrada) en formato Json
        /// y guarda el fichero en la carpeta indica con el nombre proporcionado y la extensión que
        /// especifica el parámetro de entrada saveToTLFormat. Si el fileName o la carpeta son nulos,
        /// se abrirá un diálogo para seleccionar la ruta del fichero Json.
        /// </summary>
        /// <typeparam name="T">Tipo de instancia a serializar</typeparam>
        /// <returns>Ruta completa del fichero serializado (String)</returns>
        private string P_SerializeToJsonByFolderAndName<T>(T instance, string folderFullPath, string fileName, out string failureMessage,
			bool saveToTLFormat = false, bool unsafeScapingFormating = false, bool writeIndented = false, bool encodeBom = true) where T : class
		{
			//Verificación del nombre
			failureMessage = null;
			string _result = null;
			// A null name or a null folder sends the save through a save dialog. The caller's
			// values then only seed the dialog's starting folder.
			bool _isFileDialog = (fileName == null || folderFullPath == null);
			string _fileExtension = saveToTLFormat ? FileExtensions.TLJson : FileExtensions.Json;
			bool _serializationDone = (instance == null);
			try
			{
				string _temporalFolder = null;
				IOObject<string> _ioResult = null;
				if (_isFileDialog)
				{
					FileDialogData _fileDialogResult = LocalDataHandler.ShowAndGetResultFromFileDialog(false,
						saveToTLFormat ? $"{Files.JsonTLFormatText} (*{FileExtensions.TLJson})| *{FileExtensions.TLJson}" // Only tlson files
						: $"{Files.JsonText} (*{FileExtensions.Json})| *{FileExtensions.Json}", // Only json files
						folderFullPath ?? string.Empty);
					if (_fileDialogResult != null)
					{
						if (_fileDialogResult.Result == true)
						{
							_result = _fileDialogResult.FileFullPath;
							// The folder is taken by removing the file name from the full path.
							// For example, "C:\data\plan" plus the extension becomes "C:\data\".
							// The extension is also removed from the name, leaving "plan", so the
							// later rebuild gives the same path.
							_temporalFolder = _fileDialogResult.FileFullPath.Replace(_fileDialogResult.FileName, string.Empty);
							fileName = _fileDialogResult.FileName.Replace(_fileExtension, string.Empty);
						}
						else
						{
							failureMessage = $"No se ha seleccionado ningún fichero";
							return _result;
						}
					}
					else
					{
						// A null dialog result returns null with failureMessage still null.
						return _result;
					}
				}
                else
                {
					// The folder is joined with Path.Combine, so it may end with a path separator
					// or not.
					_result = Path.Combine(folderFullPath, fileName + _fileExtension);
					_temporalFolder = folderFullPath;
				}

				//Serializar
				if (instance != null)
				{
					// SerializeToJson creates or truncates the target file after serializing, so
					// even a null or empty result leaves an empty file at that path.
					string _jsonString = SerializeToJson(instance, _result, unsafeScapingFormating, writeIndented);
					_serializationDone = true;
					if (!string.IsNullOrEmpty(_jsonString))
					{
						File.WriteAllText(_result, _jsonString);
					}
				}

				//Formatear
				if (saveToTLFormat && File.Exists(_result))
				{
					// The plain JSON is written first, then read back, transformed and written
					// over the same path. The rebuilt path equals _result in both branches.
					string _fileContent = CryptUtils.GetNewValue(IOUtils.GetStringFromFileFullPath(_result), CharsToSequence.Json);
					_ioResult = IOUtils.WriteStringToFileFullPath(Path.Combine(_temporalFolder, fileName + _fileExtension), _fileContent, true, encodeBom);
				}

                // _ioResult is set only by the TL step. For plain JSON it stays null, the
                // condition is true and failureMessage is set back to null.
                if (_ioResult?.Result != OpResult.Success)
                { 
                    failureMessage = _ioResult?.Message;
                }
            }
			catch (Exception ex)
			{
				failureMessage = ex.Message;
				// After an exception past serialization, a file at a caller-given path is deleted.
				// A path chosen in the dialog is left as is.
				if (!_isFileDialog && _serializationDone)
				{
					if (File.Exists(_result))
					{
						IOUtils.DeleteFileByFullPath(_result);
					}
				}
			}
			return _result;
		}

		/// <summary>
		/// Serializa la clase instanciada (que recibe como parámetro de entrada) en formato Json
		/// y guarda el fichero en la ruta de fichero proporcionadas, encriptando el resultado
		/// si la ruta tiene la extensión .TLJson.
		/// </summary>
		/// <typeparam name="T">Tipo de instancia a serializar</typeparam>
		private static void P_SerializeToJsonByFullPath<T>(T instance, string fileFullPath, out string failureMessage,
			bool unsafeScapingFormating = false, bool writeIndented = false, bool encodeBom = true) where T : class
		{
			//Verificación del nombre
			failureMessage = null;
			// Only the path is lowercased, so this matches only if the TLJson constant has no
			// upper-case letters. Any other extension is saved as plain JSON.
			bool _saveToTLFormat = fileFullPath.ToLower().EndsWith(FileExtensions.TLJson);
			bool _serializationDone = (instance == null);
			try
			{
				//Serializar
				IOObject<string> _ioResult = null;
				if (instance != null)
				{
					string _jsonString = SerializeToJson(instance, fileFullPath, unsafeScapingFormating, writeIndented);
					_serializationDone = true;
					if (!string.IsNullOrEmpty(_jsonString))
					{
						File.WriteAllText(fileFullPath, _jsonString);
					}
				}

				//Formatear
				if (_saveToTLFormat && File.Exists(fileFullPath))
				{
					string _fileContent = CryptUtils.GetNewValue(IOUtils.GetStringFromFileFullPath(fileFullPath), CharsToSequence.Json);
					_ioResult = IOUtils.WriteStringToFileFullPath(fileFullPath, _fileContent, true, encodeBom);
				}

				if (_ioResult?.Result != OpResult.Success)
				{
					failureMessage = _ioResult?.Message;
				}
			}
			catch (Exception ex)
			{
				failureMessage = ex.Message;
				// After an exception past serialization, the file at this path is deleted.
				if (_serializationDone && File.Exists(fileFullPath))
				{
					IOUtils.DeleteFileByFullPath(fileFullPath);
				}
			}
		}

		/// <summary>
		/// Deserializa un fichero Json, indicando el nombre del fichero y la ruta de la carpeta donde se encuentra. Si el fileName y la ruta
		/// de carpeta no se indican, se abrirá un diálogo para seleccionar la ruta del fichero Json.
		/// </summary>
		/// <typeparam name="T">Tipo de datos serializado y retornado</typeparam>
		/// <returns>Clase con información serializada (Instancia de tipo)</returns>
		private T P_DeserializeFromJsonByFolderAndName<T>(string folderFullPath, string fileName, out string failureMessage,
			bool openTLFormat = false) where T : class
		{
			failureMessage = null;
			T _result = default;
			string _filePath = null;
			// As with saving, a missing name or folder opens the open-file dialog instead.
			bool _isFileDialog = (fileName == null || folderFullPath == null);
			string _fileExtension = openTLFormat ? FileExtensions.TLJson : FileExtensions.Json;
			try
			{
				if (_isFileDialog)
				{
					FileDialogData _fileDialogResult = LocalDataHandler.ShowAndGetResultFromFileDialog(true,
						openTLFormat ? $"{Files.JsonTLFormatText} (*{FileExtensions.TLJson})| *{FileExtensions.TLJson}" // Only tlson files
						: $"{Files.JsonText} (*{FileExtensions.Json})| *{FileExtensions.Json}", // Only json files
						folderFullPath ?? string.Empty);
					if (_fileDialogResult != null)
					{
						if (_fileDialogResult.Result == true)
						{
							_filePath = _fileDialogResult.FileFullPath;
							_ = _fileDialogResult.FileFullPath.Replace(_fileDialogResult.FileName, string.Empty);
							fileName = _fileDialogResult.FileName.Replace(_fileExtension, string.Empty);
						}
						else
						{
							failureMessage = $"No se ha seleccionado ningún fichero";
							return _result;
						}
					}
					else
					{
						return _result;
					}
				}
				else
				{
					// The folder is joined as in the save path.
					_filePath = Path.Combine(folderFullPath, fileName + _fileExtension); ;
				}

				//Deserializar
				if (File.Exists(_filePath))
				{
					string _fileContent = IOUtils.GetStringFromFileFullPath(_filePath);
					if (!string.IsNullOrEmpty(_fileContent))
					{
						if (openTLFormat)
						{
							// The content must be restored with the same CharsToSequence.Json
							// sequence that was used when saving, or parsing fails.
							_result = DeserializeFromJson<T>(CryptUtils.GetOriginalValue(_fileContent, CharsToSequence.Json));
						}
						else
						{
							_result = DeserializeFromJson<T>(_fileContent);
						}
					}
				}
			}
			catch (Exception ex)
			{
				failureMessage = ex.Message;
				_result = default;
			}
			return _result;
		}

		/// <summary>
		/// Deserializa un fichero Json, indicando la ruta completa del fichero (con su nombre y extensión).
		/// </summary>
		/// <typeparam name="T">Tipo de datos serializado y retornado</typeparam>
		/// <returns>Clase con información serializada (Instancia de tipo)</returns>
		private static T P_DeserializeFromJsonByFullPath<T>(string fileFullPath, out string failureMessage) where T : class
		{
			failureMessage = null;
			T _result = default;
			// Selection by extension follows the same lowercase rule as the full-path save.
			bool _isTlJson = fileFullPath.ToLower().EndsWith(FileExtensions.TLJson);
			try
			{
				//Deserializar
				if (File.Exists(fileFullPath))
				{
					string _fileContent = IOUtils.GetStringFromFileFullPath(fileFullPath);
					if (!string.IsNullOrEmpty(_fileContent))
					{
						if (_isTlJson)
						{
							_result = DeserializeFromJson<T>(CryptUtils.GetOriginalValue(_fileContent, CharsToSequence.Json));
						}
						else
						{
							_result = DeserializeFromJson<T>(_fileContent);
						}
					}
				}
			}
			catch (Exception ex)
			{
				failureMessage = ex.Message;
				_result = default;
			}
			return _result;
		}

		#endregion

		#region PrivateMethods

		/// <summary>
		/// The file is created here and left empty. The returned string is written by the caller,
		/// and the file is left untouched if serialization throws.
		/// </summary>
		private static string SerializeToJson<T>(T instance, string fileFullPath, bool unsafeScapingFormating = false,
			bool writeIndented = false) where T : class
		{
			string _jsonStringResult = null;
			// The content is serialized before the file is created or truncated.
					JsonSerializerOptions _unsafeJsonOptions;
					if (unsafeScapingFormating)
					{
                        // UnsafeRelaxedJsonEscaping writes characters such as accented letters and
                        // HTML-sensitive symbols without escaping them.
                        _unsafeJsonOptions = new()
						{
							WriteIndented = writeIndented,
							Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
						};
                    }
                    else
                    {
						_unsafeJsonOptions = new()
						{
							WriteIndented = writeIndented,
						};
					}

					_jsonStringResult = JsonSerializer.Serialize(instance, _unsafeJsonOptions);
			using (FileStream _fileStream = File.Create(fileFullPath))
			{
			}
			return _jsonStringResult;
		}

		private static T DeserializeFromJson<T>(string serializedContent) where T : class
		{
			if (string.IsNullOrEmpty(serializedContent))
			{
				return default;
			}

			// Default options are used, so property names must match in case. A JSON literal null
			// gives null.
			return (T)JsonSerializer.Deserialize(serializedContent, typeof(T));
		}

		#endregion
	}
}
