using Microsoft.Win32;

using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Model.Dtos.IO;

namespace MelriZa.Services
{
    /// <summary>
    /// Servicio proveedor de utilidades relacionadas con la exportación e importación
    /// de información en la aplicación.
    /// </summary>
    public class ExpandedLocalDataHandler : LocalDataHandler
    {
		public ExpandedLocalDataHandler(string applicationFolderRelativePath) : base(applicationFolderRelativePath)
		{ 
			// The serializer gets this instance so its save and open paths without a folder or
			// name can show this class's file dialogs.
			this.SerializeHandler = new ExpandedSerializeHandler(this);
		}

		#region Public Methods

        /// <summary>
        /// Returns null for any initialDirectory, so callers must handle a null folder.
        /// </summary>
        public override string GetFolderPathSelectedByUser(string initialDirectory)
		{
            return null;
        }

        /// <summary>
        /// Crea y muestra un diálogo de tipo (Open - Save) FileDialog
        /// </summary>
        public override FileDialogData ShowAndGetResultFromFileDialog(bool isOpenFileDialog, string filter, string initialDirectory)
		{
            FileDialog _dialog;
            if (isOpenFileDialog)
            {
                _dialog = new OpenFileDialog()
				{
					Filter = filter,
					InitialDirectory = initialDirectory
				};
            }
            else
            { 
                _dialog = new SaveFileDialog()
				{
					Filter = filter,
					InitialDirectory = initialDirectory
				};
            }

			// This blocks until the user closes the dialog. Result is false or null on cancel, and
			// FileName is then empty. SafeFileName is the name with its extension but without the
			// folder.
			bool? _result = _dialog.ShowDialog();
			return new FileDialogData()
			{
				Result = _result,
				FileFullPath = _dialog.FileName,
				FileName = _dialog.SafeFileName
			};
		}

		#endregion
    }
}
