/*
 * Helpers for WPF resources: building pack URIs for files under an assembly's Resources folder,
 * rebuilding or combining the merged dictionaries of a resource dictionary, and lightening or
 * darkening a color. The dictionary methods work only on the MergedDictionaries lists. They append
 * the same ResourceDictionary instances that the source holds. Appending at the end matters
 * because in WPF later merged dictionaries win key lookups.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;

using MelriZa.Extensions;
using MelriZa.Resources.Constants;

namespace MelriZa.Utils
{
    public static class ResourcesUtils
    {
        public static System.Windows.Application CurrentApplication { get; set; }
        public static System.Windows.Media.Imaging.BitmapSource BitMapSourceFromResource(this System.Type type, string resourceName)
        {
            string assemblyName = type.Assembly.GetName(true).Name;
            return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/" + assemblyName + ";component/Resources/" + resourceName, UriKind.Absolute));
        }

        /// <summary>
        /// Returns the same pack URI string that BitMapSourceFromResource builds, without loading
        /// anything.
        /// </summary>
        public static string CreateFullResourcePath(this System.Type type, string resourceName)
        {
            string assemblyName = type.Assembly.GetName(true).Name;
            return @"pack://application:,,,/" + assemblyName + ";component/Resources/" + resourceName;
        }

        /// <summary>
        /// Set theme resources in FrameworkElement.
        /// </summary>
        /// <param name="control">FrameworkElement control</param>
        public static void SetControlResources(this FrameworkElement control, string themePath)
        {

            // All existing merged dictionaries are dropped first. The theme, vector and base
            // dictionaries are then added in that order, so on duplicate keys the base dictionary
            // wins over the vectors, which win over the theme.
            control.Resources.MergedDictionaries.Clear();

            control.Resources.MergedDictionaries.Add(new ResourceDictionary
            { Source = new Uri(themePath, UriKind.RelativeOrAbsolute) });

            control.Resources.MergedDictionaries.Add(new ResourceDictionary()
            { Source = new Uri(Paths.BaseVectorsDict, UriKind.RelativeOrAbsolute) });

            control.Resources.MergedDictionaries.Add(
                new ResourceDictionary()
                { Source = new Uri(Paths.BaseDict, UriKind.RelativeOrAbsolute) });

        }
        /// <summary>
        /// Overwrites dictionary with "dictionaryToOverwrite" MergedDictionaries contents into the calling dictionary.
        /// </summary>

        public static void OverwiteDictionaries(this ResourceDictionary dictionary, ResourceDictionary dictionaryToOverwrite)
        {
            // A null source dictionary, or a null merged list, leaves the target untouched.
            if (dictionaryToOverwrite?.MergedDictionaries == null)
                return;

            bool wasCorrect = false;


            try
            {
                dictionary.MergedDictionaries.Clear();
                wasCorrect = true;
            }
            catch
            {
            }
            finally
            {
                // The source's merged dictionaries are appended in their original order only when
                // Clear succeeded. If Clear throws, the target is left as it was and nothing is
                // reported.
                if (wasCorrect)
                {
                    if (dictionaryToOverwrite.MergedDictionaries?.Count > 0)
                    {
                        foreach (var dict in dictionaryToOverwrite.MergedDictionaries)
                        {
                            dictionary.MergedDictionaries.Insert(dictionary.MergedDictionaries.Count, dict);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Appends "dictionaryToMerge" MergedDictionaries contents to the calling dictionary,
        /// removing first the merged dictionaries whose source matches one of them.
        /// </summary>

        public static void MergeDictionaries(this ResourceDictionary dictionary, ResourceDictionary dictionaryToMerge)
        {
            if (dictionary?.MergedDictionaries == null || dictionaryToMerge?.MergedDictionaries == null)
                return;


            try
            {
                // An existing merged dictionary is removed when its Source string contains any
                // incoming Source string as a substring, e.g. an existing .../Themes/Blue.xaml
                // matches an incoming Themes/Blue.xaml.
                var forDelete =
                    dictionary
                    .MergedDictionaries
                    .Where(resDict =>
                        dictionaryToMerge.MergedDictionaries.Any(d =>
                        resDict.Source.ToString().Contains(d.Source.ToString())
                        )).ToArray();

                if (forDelete != null && forDelete.Length > 0)
                    dictionary.MergedDictionaries.RemoveRange(forDelete);


            }
            catch
            {

            }
            finally
            {
                // Because this runs in finally, the incoming dictionaries are appended even when
                // the matching step threw, for example on a merged dictionary with no Source.
                if (dictionaryToMerge.MergedDictionaries?.Count > 0)
                {
                    foreach (var dict in dictionaryToMerge.MergedDictionaries)
                    {
                        dictionary.MergedDictionaries.Insert(dictionary.MergedDictionaries.Count, dict);
                    }

                }
            }
        }
        /// <summary>
        /// Negative factors scale each channel toward black, positive ones move it toward white,
        /// and alpha is kept. For R=200, a factor of -0.25 gives 200*0.75=150. A factor of 0.5
        /// gives (255-200)*0.5+200=227.5, which the byte cast truncates to 227. Factors from -1 to
        /// 1 keep every channel within 0 to 255.
        /// </summary>
        public static System.Windows.Media.Color ChangeColorBrightness(this System.Windows.Media.Color color, float correctionFactor)
        {
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            if (correctionFactor < 0)
            {
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }

            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }
    }
}
