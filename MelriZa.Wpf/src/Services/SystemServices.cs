using System.Windows;

using MelriZa.Abstractions.Interfaces.Services;

namespace MelriZa.Services
{
    public class SystemServices : ISystemServices
	{
		public SystemServices()
		{

		}

        #region Public Methods

        /// <summary>
        /// Copia un texto en el portapapeles de Windows
        /// </summary>
        public void CopyContentToClipboard(string text)
		{
			// SetText throws on a null text. It can also throw if another process holds the
			// clipboard. The calling thread must be STA.
			System.Windows.Clipboard.SetText(text);
		}

        /// <summary>
        /// Devuelve el contenido del portapapeles
        /// </summary>
        public string GetContentFromClipboard()
		{
			// Returns an empty string when the clipboard holds no text.
			return Clipboard.GetText();
		}

		#endregion
	}
}
