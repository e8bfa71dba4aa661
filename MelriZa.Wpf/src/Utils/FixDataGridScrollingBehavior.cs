/*
 * Lets a DataGrid nested inside another DataGrid pass mouse-wheel scrolling on to what surrounds
 * it. Setting the attached ParentDataGrid value on a grid subscribes that grid to its own
 * PreviewMouseWheel and switches the referenced grid to pixel scrolling. Clearing the value undoes
 * both. The wheel handler marks each unhandled wheel event as handled and re-raises it as a
 * bubbling MouseWheel event on the grid's visual parent, so the enclosing scroller receives it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MelriZa.Utils
{
    public class FixDataGridScrollingBehavior
    {
        /// <summary>
        /// Attached property that holds the other DataGrid. Its change callback does all of the
        /// wiring, and its default is null.
        /// </summary>
        public static readonly DependencyProperty ParentDataGridProperty =
            DependencyProperty.RegisterAttached(
                "ParentDataGrid",
                typeof(DataGrid),
                typeof(FixDataGridScrollingBehavior),
                new FrameworkPropertyMetadata(null, OnParentDataGridPropertyChanged)
            );

        public static DataGrid GetParentDataGrid(DependencyObject obj)
        {
            return (DataGrid)obj.GetValue(ParentDataGridProperty);
        }

        public static void SetParentDataGrid(DependencyObject obj, DataGrid value)
        {
            obj.SetValue(ParentDataGridProperty, value);
        }

        /// <summary>
        /// Here sender is the element the property is set on. It must be a DataGrid, and anything
        /// else throws.
        /// </summary>
        public static void OnParentDataGridPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var parentDataGrid = sender as DataGrid;
            if (parentDataGrid == null)
            {
                throw new ArgumentException("The dependency property can only be attached to a DataGrid.", "sender");
            }

            var childDataGrid = e.NewValue as DataGrid;
            if (childDataGrid != null)
            {
                parentDataGrid.PreviewMouseWheel += HandlePreviewMouseWheel;
                // Turning off CanContentScroll makes the referenced grid scroll by pixels rather
                // than by whole items.
                childDataGrid.SetValue(ScrollViewer.CanContentScrollProperty, false);
            }
            else
            {
                parentDataGrid.PreviewMouseWheel -= HandlePreviewMouseWheel;
                var oldChildDataGrid = e.OldValue as DataGrid;
                if (oldChildDataGrid != null)
                {
                    // Restores the registered default of CanContentScroll on the grid that was
                    // referenced before the value was cleared.
                    oldChildDataGrid.SetValue(ScrollViewer.CanContentScrollProperty, ScrollViewer.CanContentScrollProperty.DefaultMetadata.DefaultValue);
                }
            }
        }

        private static void HandlePreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            var previewsDataGrid = sender as DataGrid;
            if (previewsDataGrid == null)
            {
                return;
            }

            // Find the parent of the DataGrid that is of type UIElement.
            e.Handled = true;
            // The copy is raised on the visual parent because the original, now handled, would not
            // reach it. If that parent is not a UIElement, the wheel event stops here as handled.
            var eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = previewsDataGrid
            };
            if (VisualTreeHelper.GetParent(previewsDataGrid) is UIElement parent)
                parent.RaiseEvent(eventArgs);
        }
    }
}
