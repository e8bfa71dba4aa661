/*
 * Opens the about window by having the app's view initializer build an IAboutView and then calling
 * its ShowDialog.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI.Windows;

namespace MelriZa.Extensions
{
    public static class AppExtensions
    {
        public static void LaunchAbout(this IApp app)
        {
            IAboutView view = app.ViewInitializer
                .InitializeWindow<IAboutView>();

            view.ShowDialog();
        }
    }
}
