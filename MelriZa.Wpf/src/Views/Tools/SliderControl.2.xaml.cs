using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System;
using System.CodeDom.Compiler;

namespace MelriZa.Views.Tools
{
    /// <summary>
    /// Interaction logic for SliderControl.xaml
    /// </summary>
    public partial class SliderControl : UserControl
    {
        /// <summary>
        /// Presenter1 and Presenter2 swap roles. currentPresenter names the visible one, and
        /// newPresenter names the one that receives the next content. The Completed handler swaps
        /// the two.
        /// </summary>
        private ContentControl currentPresenter;
        private ContentControl newPresenter;

        /// <summary>
        /// Each storyboard has two children, one animation per presenter. Their targets are set
        /// again before every Begin, because the presenters swap roles after each slide.
        /// </summary>
        private readonly Storyboard slideLeft;
        private readonly Storyboard slideRight;
        private readonly Storyboard slideDown;
        private readonly Storyboard slideUp;

        public SliderControl()
        {
            InitializeComponent();
            slideLeft = (this.Resources["SlideLeft"] as Storyboard);
            slideRight = (this.Resources["SlideRight"] as Storyboard);
            slideDown = (this.Resources["SlideDown"] as Storyboard);
            slideUp = (this.Resources["SlideUp"] as Storyboard);

            // Presenter2 starts as current because the XAML declares Presenter1 Hidden. Presenter2
            // is also declared later in the grid, so it draws on top when both ZIndex values are
            // equal.
            currentPresenter = this.Presenter2;
            
        }

        /// <summary>
        /// This replaces the visible content with no animation and leaves newPresenter as it was.
        /// </summary>
        public void SimplyLoad(object newContent)
        {
            if (this.currentPresenter != null)
            {
                currentPresenter.Content = newContent;
            }
        }

        /// <summary>
        /// Loads the new content control with the provided content
        /// and slides it in from left to right.
        /// </summary>
        /// <param name="newContent">The new content</param>
        public void SlideLeft(object newContent)
        {
            // SetPresenters must run first so newPresenter names the spare presenter before the
            // animation targets are set.
            bool firstLoad = this.currentPresenter != null && currentPresenter.Content == null;
            SetPresenters(newContent);
            if (firstLoad)
            {
                return;
            }

            // Prepare animation
            Storyboard.SetTarget(slideLeft?.Children[0], currentPresenter);
            // Child 0 moves the outgoing presenter from 0 to -1000, and child 1 brings the
            // incoming one from 1000 to 0, each over 0.3 s.
            Storyboard.SetTarget(slideLeft?.Children[1], newPresenter);

            // Load content into new presenter
            if (newPresenter != null)
            {
                newPresenter.Visibility = Visibility.Visible;
                newPresenter.Content = newContent;
            }

            // Start animation
            slideLeft?.Begin();
        }

        /// <summary>
        /// Loads the new content control with the provided content
        /// and slides it in from right to left.
        /// </summary>
        /// <param name="newContent">The new content</param>
        public void SlideRight(object newContent)
        {
            bool firstLoad = this.currentPresenter != null && currentPresenter.Content == null;
            SetPresenters(newContent);
            if (firstLoad)
            {
                return;
            }

            // Prepare animation
            Storyboard.SetTarget(slideRight?.Children[1], currentPresenter);
            // Here the child indices are reversed compared with SlideLeft. Child 1 moves the
            // outgoing presenter from 0 to 1000, and child 0 brings the incoming one from -1000 to
            // 0.
            Storyboard.SetTarget(slideRight?.Children[0], newPresenter);

            // Load content into new presenter
            if (newPresenter != null)
            {
                newPresenter.Visibility = Visibility.Visible;
                newPresenter.Content = newContent;
            }

            // Start animation
            slideRight?.Begin();
        }

        /// <summary>
        /// Loads the new content control with the provided content
        /// and slides it in from top to bottom.
        /// </summary>
        /// <param name="newContent">The new content</param>
        public void SlideDown(object newContent)
        {
            bool firstLoad = this.currentPresenter != null && currentPresenter.Content == null;
            SetPresenters(newContent);
            if (firstLoad)
            {
                return;
            }

            // Prepare animation
            Storyboard.SetTarget(slideDown?.Children[0], newPresenter);
            // Child 0 brings the incoming presenter from Y -1000 to 0, and child 1 moves the
            // outgoing one from 0 to 1000.
            Storyboard.SetTarget(slideDown?.Children[1], currentPresenter);

            // Load content into new presenter
            if (newPresenter != null)
            {
                newPresenter.Visibility = Visibility.Visible;
                newPresenter.Content = newContent;
            }

            // Start animation
            slideDown?.Begin();
        }

        /// <summary>
        /// Loads the new content control with the provided content
        /// and slides it in from bottom to top.
        /// </summary>
        /// <param name="newContent">The new content</param>
        public void SlideUp(object newContent)
        {
            bool firstLoad = this.currentPresenter != null && currentPresenter.Content == null;
            SetPresenters(newContent);
            if (firstLoad)
            {
                return;
            }

            // Prepare animation
            Storyboard.SetTarget(slideUp?.Children[1], newPresenter);
            // Child 1 brings the incoming presenter from Y 1000 to 0, and child 0 moves the
            // outgoing one from 0 to -1000.
            Storyboard.SetTarget(slideUp?.Children[0], currentPresenter);

            // Load content into new presenter
            if (newPresenter != null)
            {
                newPresenter.Visibility = Visibility.Visible;
                newPresenter.Content = newContent;
            }

            // Start animation
            slideUp?.Begin();
        }

        /// <summary>
        /// Resets the position of visible presenter back to 0 and hides it.
        /// Used for vertical animations.
        /// </summary>
        private void VerticalSlideFinished(object sender, EventArgs e)
        {
            // If Presenter2 was current, Presenter1 is the incoming one, so it is raised to ZIndex
            // 1 to draw above. Otherwise it drops to 0, and Presenter2, being declared later,
            // draws on top.
            if (this.currentPresenter == this.Presenter2)
            {
                Panel.SetZIndex(this.Presenter1, 1);
            }
            else
            {
                Panel.SetZIndex(this.Presenter1, 0);
            }

            
            // The outgoing presenter is hidden and becomes the spare. currentPresenter then names
            // the one that just slid in.
            if (this.currentPresenter?.RenderTransform is TranslateTransform currentTransform)
            {
                currentTransform.Y = 0;
                currentPresenter.Visibility = Visibility.Hidden;
                currentPresenter = newPresenter;
            }
        }
        /// <summary>
        /// Resets the position of visible presenter back to 0 and hides it.
        /// Used for Horizontal animations.
        /// </summary>
        private void HorizontalSlideFinished(object sender, EventArgs e)
        {
            // This follows the same z-order rule as VerticalSlideFinished.
            if (this.currentPresenter == this.Presenter2)
            {
                Panel.SetZIndex(this.Presenter1, 1);
            }
            else
            {
                Panel.SetZIndex(this.Presenter1, 0);
            }

            // Cast current presenters RenderTransform back to TranslateTransform
            if (currentPresenter?.RenderTransform as TranslateTransform is TranslateTransform currentTransform)
            {
                currentTransform.X = 0;
                currentPresenter.Visibility = Visibility.Hidden;
                currentPresenter = newPresenter;
            }
        }

        /// <summary>
        /// Sets the references for current and new presenter.
        /// </summary>
        /// <param name="newContent">The new content</param>
        private void SetPresenters(object newContent)
        {
            // If current content is not set, set it
            if (this.currentPresenter != null && currentPresenter.Content == null)
            {
                // On the first load into an empty presenter, the content goes straight into it and
                // newPresenter keeps its previous value.
                currentPresenter.Content = newContent;
            }
            else
            {
                // The new presenter is whichever of the two is not current.
                if (currentPresenter == Presenter1)
                {
                    newPresenter = Presenter2;
                }
                else
                {
                    newPresenter = Presenter1;
                }
            }

        }
    }
}
