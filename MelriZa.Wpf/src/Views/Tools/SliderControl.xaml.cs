using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System;

namespace MelriZa.Views.Tools;

public partial class SliderControl : UserControl
{
    private ContentControl? currentPresenter;
    private ContentControl? newPresenter;
    private readonly Storyboard? slideLeft;
    private readonly Storyboard? slideRight;
    private readonly Storyboard? slideDown;
    private readonly Storyboard? slideUp;

    public SliderControl()
    {
        this.InitializeComponent();
        slideLeft = this.Resources["SlideLeft"] as Storyboard;
        slideRight = this.Resources["SlideRight"] as Storyboard;
        slideDown = this.Resources["SlideDown"] as Storyboard;
        slideUp = this.Resources["SlideUp"] as Storyboard;
        // Presenter2 starts as current because Presenter1 is collapsed in the XAML.
        this.currentPresenter = Presenter2;
    }

    /// <summary>
    /// SimplyLoad method is called when you want to bring in the first Content 
    /// to be displayed.
    /// </summary>
    public void SimplyLoad(object newContent)
    {
        // Content is replaced in place, with no storyboard and no presenter swap.
        if (currentPresenter != null)
        {
            currentPresenter.Content = newContent;
        }
    }

    /// <summary>
    /// SlideLeft used to set the animation target and 
    /// Trigger your Storyboard which will handle the animation.
    /// Setting the Content as well.
    /// </summary>
    public void SlideLeft(object newContent)
    {
        SetPresenters(newContent);
        // Child 0 moves from 0 to -1000 and child 1 from 1000 to 0. The current presenter leaves
        // to the left while the new one enters from the right.
        Storyboard.SetTarget((slideLeft as TimelineGroup)?.Children[0], currentPresenter);
        Storyboard.SetTarget((slideLeft as TimelineGroup)?.Children[1], newPresenter);
        if (newPresenter != null)
        {
            newPresenter.Visibility = System.Windows.Visibility.Visible;
            newPresenter.Content = newContent;
        }
        slideLeft?.Begin();
    }

    /// <summary>
    /// SlideRight used to set the animation target and 
    /// Trigger your Storyboard which will handle the animation.
    /// Setting the Content as well.
    /// </summary>
    public void SlideRight(object newContent)
    {
        SetPresenters(newContent);
        // The child order is reversed here. Child 0 is the incoming -1000 to 0 animation and child
        // 1 is the outgoing 0 to 1000 one.
        Storyboard.SetTarget((slideRight as TimelineGroup)?.Children[1], currentPresenter);
        Storyboard.SetTarget((slideRight as TimelineGroup)?.Children[0], newPresenter);
        if (newPresenter != null)
        {
            newPresenter.Visibility = System.Windows.Visibility.Visible;
            newPresenter.Content = newContent;
        }
        slideRight?.Begin();
    }

    /// <summary>
    /// SlideDown used to set the animation target and 
    /// Trigger your Storyboard which will handle the animation.
    /// Setting the Content as well.
    /// </summary>
    public void SlideDown(object newContent)
    {
        SetPresenters(newContent);
        // Child 0 brings the new presenter down from -1000 to 0, and child 1 pushes the current
        // one down to 1000.
        Storyboard.SetTarget((slideDown as TimelineGroup)?.Children[0], newPresenter);
        Storyboard.SetTarget((slideDown as TimelineGroup)?.Children[1], currentPresenter);
        if (newPresenter != null)
        {
            newPresenter.Visibility = System.Windows.Visibility.Visible;
            newPresenter.Content = newContent;
        }
        slideDown?.Begin();
    }

    /// <summary>
    /// SlideUp used to set the animation target and 
    /// Trigger your Storyboard which will handle the animation.
    /// Setting the Content as well.
    /// </summary>
    public void SlideUp(object newContent)
    {
        SetPresenters(newContent);
        // Child 1 brings the new presenter up from 1000, and child 0 sends the current one up to
        // -1000.
        Storyboard.SetTarget((slideUp as TimelineGroup)?.Children[1], newPresenter);
        Storyboard.SetTarget((slideUp as TimelineGroup)?.Children[0], currentPresenter);
        if (newPresenter != null)
        {
            newPresenter.Visibility = System.Windows.Visibility.Visible;
            newPresenter.Content = newContent;
        }
        slideUp?.Begin(); 
    }

    /// <summary>
    /// VerticalSlideFinished is fired when the slideup and slidedown
    /// storyboards complete. You can just re-set things here after the
    /// storyboard moves things around.
    /// </summary>
    private void VerticalSlideFinished(object sender, EventArgs e)
    {
        // When Presenter1 becomes current it is raised above Presenter2. Otherwise both sit at 0,
        // and the later child, Presenter2, draws on top.
        if (currentPresenter == Presenter2)
        {
            Panel.SetZIndex(Presenter1, 1);
        }
        else
        {
            Panel.SetZIndex(Presenter1, 0);
        }
        var currentTransform = currentPresenter?.RenderTransform as TranslateTransform;
        if (currentTransform != null)
        {
            currentTransform.Y = 0;
            #pragma warning disable CS8602
            currentPresenter.Visibility = System.Windows.Visibility.Collapsed;
            #pragma warning restore CS8602
            // currentPresenter changes only here, after the 0.3 s storyboard completes. A slide
            // started before then picks its presenters from the same current one.
            currentPresenter = newPresenter;
        }
    }

    /// <summary>
    /// HorizontalSlideFinished is fired when the slideleft and slideright
    /// storyboards complete. You can just re-set things here after the
    /// storyboard moves things around.
    /// </summary>
    private void HorizontalSlideFinished(object sender, EventArgs e)
    {
        if (currentPresenter == Presenter2)
        {
            Panel.SetZIndex(Presenter1, 1);
        }
        else
        {
            Panel.SetZIndex(Presenter1, 0);
        }
        var currentTransform = currentPresenter?.RenderTransform as TranslateTransform;
        if (currentTransform != null)
        {
            currentTransform.X = 0;
            #pragma warning disable CS8602
            currentPresenter.Visibility = System.Windows.Visibility.Collapsed;
            #pragma warning restore CS8602
            currentPresenter = newPresenter;
        }
    }

    /// <summary>
    /// SetPresenters goes through all 4 
    /// permutations of currentPresenter being 1 or 2 and being empty or not.
    /// </summary>
    private void SetPresenters(object newContent)
    {
        // Empty current content slides out empty, and the other presenter receives the new content.
        if (currentPresenter != null && currentPresenter.Content == null)
        {
            newPresenter = currentPresenter == Presenter1 ? Presenter2 : Presenter1;
        }
        else if (currentPresenter == Presenter1)
        {
            newPresenter = Presenter2;
        }
        else
        {
            newPresenter = Presenter1;
        }
    }
}
