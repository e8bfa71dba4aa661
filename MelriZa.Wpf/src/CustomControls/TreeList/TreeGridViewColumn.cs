/*
 * Gives a GridView column a bindable string naming a property, backed by a dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelriZa.CustomControls.TreeList;

public class TreeGridViewColumn : GridViewColumn
{
    /// <summary>
    /// Null change callback: the value defaults to null, and setting it runs no handler.
    /// </summary>
    public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.Register(
        nameof(PropertyName), typeof(string), typeof(TreeGridViewColumn), new PropertyMetadata(default(PropertyChangedCallback)));

    public string PropertyName
    {
        get => (string)GetValue(PropertyNameProperty);
        set => SetValue(PropertyNameProperty, value);
    }
}
