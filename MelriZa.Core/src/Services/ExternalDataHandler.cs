/*
 * Static helpers that open external links and app pages; the app-page methods only forward to
 * IApp.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Resources.Constants;
using MelriZa.Utils;

namespace MelriZa.Services
{
    public class ExternalDataHandler
    {
        public static void OpenExternalLink(string url) => IOUtils.OpenHyperlink(url);

        public static void LaunchDocumentationPage(IApp app) => app.LaunchDocumentationPage();

        public static void LaunchPrivacyPolicy(IApp app) => app.LaunchPrivacyPolicy();

        public static void LaunchGuidesAndTutorialsPage(IApp app) => app.LaunchDocumentationPage();

        public static void MailToLorvovel(IApp app)
        {
            // Subscription editions open the support email address and every other edition opens
            // the info address, both as hyperlinks.
            if (app.Edition == Enums.AppEdition.Subscription)
                IOUtils.OpenHyperlink(Urls.TLSupportEmail);
            else
                IOUtils.OpenHyperlink(Urls.TLInfoEmail);
        }
    }

}
