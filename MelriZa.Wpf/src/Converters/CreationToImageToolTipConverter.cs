/*
 * Multi-value converter that takes a Creation in values[0] and a SourceElements in values[1]. It
 * returns an ImageToolTipData holding a localized description and two images for that combination.
 * A nested if chain chooses both the tooltip text and an image base name. The base name is
 * expanded into two pack URIs ending in -01 and -02, the images before and after execution.
 * Combinations that are not listed leave text null, so the converter returns null and there is no
 * tooltip content.
 */
namespace MelriZa.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;
    using MelriZa.CustomControls.ToolTips;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Resources.Strings;

    public class CreationToImageToolTipConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// values must hold at least two entries when the first is a Creation; otherwise reading
        /// values[1] throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string text = null;

            if ( values[0] is Creation creation &&
                 values[1] is SourceElements source)
            {
                // text and fileName are always assigned together below, so text alone decides
                // whether a tooltip gets built.
                var fileName = string.Empty;

                if (creation == Creation.Rooms)
                {
                    if (source == SourceElements.Walls)
                    {
                        text = ToolTipStrings.Image_CreateRoomsFromWalls;
                        // Each base name must match the image resource file names exactly as
                        // spelled, because nothing checks that the file exists.
                        fileName = "CreateRoomsFromWalls";
                    }
                }
                else if (creation == Creation.Walls)
                {
                    if (source == SourceElements.Rooms)
                    {
                        text = ToolTipStrings.Image_CreateWallsFromRooms;
                        fileName = "CreateWallsFromRooms";
                    }
                    else if (source == SourceElements.Lines)
                    {
                        text = ToolTipStrings.Image_CreateWallsFromDWGLines;
                        fileName = "CreaWallsFromDWGLines";
                    }
                }
                else if (creation == Creation.WallFinishes)
                {
                    if (source == SourceElements.Rooms)
                    {
                        text = ToolTipStrings.Image_CreateWallFinishessFromRooms;
                        fileName = "CreateWallFinishesFromRooms";
                    }
                    else if (source == SourceElements.LooseWalls)
                    {
                        text = ToolTipStrings.Image_CreateWallFinishesFromLooseWalls;
                        fileName = "CreateWallFinishesFromLooseWalls";
                    }
                    else if (source == SourceElements.Boundaries)
                    {
                        text = ToolTipStrings.Image_CreateWallFinishesFromBoundaries;
                        // The Boundaries source uses the image set named after walls, columns and
                        // beams.
                        fileName = "CreateWallFinishesFromWallsColumnsBeams";
                    }
                }
                else if (creation == Creation.Floors)
                {
                    if (source == SourceElements.Rooms)
                    {
                        text = ToolTipStrings.Image_CreateFloorsFromRooms;
                        fileName = "CreateFloorsFromRooms";
                    }
                    else if (source == SourceElements.Frames)
                    {
                        text = ToolTipStrings.Image_CreateFloorsFromFrames;
                        fileName = "CreateFloorsFromFrames";
                    }
                }
                else if (creation == Creation.Ceilings)
                {
                    if (source == SourceElements.Rooms)
                    {
                        text = ToolTipStrings.Image_CreateCeilingsFromRooms;
                        fileName = "CreateCeilingsFromRooms";

                    }
                }
                else if (creation == Creation.Frames)
                {
                    if (source == SourceElements.Walls)
                    {
                        text = ToolTipStrings.Image_CreateFramesFromWalls;
                        fileName = "CreateFramesFromWalls";
                    }
                }
                else if (creation == Creation.Profiles)
                {
                    if (source == SourceElements.Rooms)
                    {
                        text = ToolTipStrings.Image_CreateProfilesFromRooms;
                        fileName = "CreateProfilesFromRooms";
                    }
                    else if (source == SourceElements.Walls)
                    {
                        text = ToolTipStrings.Image_CreateProfilesFromWalls;
                        fileName = "CreateProfilesFromWalls";
                    }
                }

                // For example, Floors plus Frames sets text to Image_CreateFloorsFromFrames and
                // fileName to "CreateFloorsFromFrames". Any pairing missing from the chain above,
                // such as Ceilings plus Walls, skips this block.
                if (text != null && fileName != null)
                {
                    // The {0:00} format pads the index to two digits, so "CreateFloorsFromRooms"
                    // gives "Images/Creation/CreateFloorsFromRooms-01.png" and "...-02.png".
                    string fileName01 = "Images/Creation/" + fileName + String.Format("-{0:00}.png", 1);
                    string fileName02 = "Images/Creation/" + fileName + String.Format("-{0:00}.png", 2);

                    // This is a pack URI into the resources of the MelriZa.Wpf assembly, so the
                    // images must be compiled into that assembly as Resource items.
                    string directoryPath = "pack://application:,,,/MelriZa.Wpf;component/Resources/";

                    var uri = new Uri(directoryPath + fileName01, UriKind.Absolute);

                    #region Pre-Execution Image
                    // Each call creates new Image elements, because one UIElement can have only
                    // one visual parent and cannot be shared between tooltips.
                    var image1 = new Image
                    {
                        Source = new BitmapImage(uri)
                    };
                    #endregion

                    #region Post-Execution Image
                    var uri2 = new Uri(directoryPath + fileName02, UriKind.Absolute);

                    var image2 = new Image
                    {
                        Source = new BitmapImage(uri2)
                    };
                    #endregion

                    // The tooltip template reads Text, Image01 and Image02 from this object.
                    return new ImageToolTipData()
                    {
                        Text = text,
                        Image01 = image1,
                        Image02 = image2
                    };
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
