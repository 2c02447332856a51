/*
 * Flashes a highlight over a UI element and then removes itself. Flash builds the adorner, and
 * Show adds it to the element's adorner layer. Animate plays a one-second opacity key-frame
 * sequence; when that completes, the handler detaches itself and Close takes the adorner back off
 * the same layer. OnRender paints the highlight across the element's full render size with the
 * config's brush.
 */
namespace Pelravel.Responder.Infrastructure.Views.MagicFocus
{
    using System;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    public class FormMagicFocusAdorner : Adorner
    {
        private readonly FormMagicFocusConfig _config;

        private AdornerLayer _layer;

        private DoubleAnimationUsingKeyFrames _animation;

        private FormMagicFocusAdorner(System.Windows.UIElement adornedElement, FormMagicFocusConfig config)
            : base(adornedElement)
        {
            this._config = config;
            // Starts invisible and ignores hit testing and focus, so it never blocks clicks or
            // takes focus from the field beneath it.
            this.Opacity = 0;
            this.IsHitTestVisible = false;
            this.Focusable = false;
        }

        public static void Flash(System.Windows.UIElement adornedElement, FormMagicFocusConfig config)
        {
            FormMagicFocusAdorner adorner = new FormMagicFocusAdorner(adornedElement, config);
            adorner.Show();
        }

        private void Show()
        {
            this._layer = AdornerLayer.GetAdornerLayer(this.AdornedElement);
            // If the element has no adorner layer, nothing is added and Close later finds a null
            // layer, though the animation still runs.
            this._layer?.Add(this);

            this.Animate();
        }

        private void Animate()
        {
            this._animation = CreateFlashAnimation(this._config.HighlightOpacity);
            this._animation.Completed += this.AnimOnCompleted;
            this.BeginAnimation(OpacityProperty, this._animation);
        }

        private void Close()
        {
            this._layer?.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            System.Windows.Rect drawingRect = new System.Windows.Rect(new System.Windows.Point(0, 0), this.AdornedElement.RenderSize);

            // A null HighlightBrush draws nothing.
            drawingContext.DrawRectangle(this._config.HighlightBrush, null, drawingRect);
        }

        private void AnimOnCompleted(object sender, EventArgs e)
        {
            this._animation.Completed -= this.AnimOnCompleted;
            this.Close();
        }

        public static DoubleAnimationUsingKeyFrames CreateFlashAnimation(double opacity)
        {
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            // Discrete frames jump rather than fade: with opacity 0.6 the adorner is 0 for the
            // first 100 ms, 0.6 from 100 ms until 1000 ms, then 0 again.
            DiscreteDoubleKeyFrame startFrame = new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.Zero));
            DiscreteDoubleKeyFrame tempOpacity = new DiscreteDoubleKeyFrame(opacity, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(100)));
            DiscreteDoubleKeyFrame tempOpacity2 = new DiscreteDoubleKeyFrame(opacity, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(900)));
            DiscreteDoubleKeyFrame endFrame = new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1000)));

            animation.KeyFrames.Add(startFrame);
            animation.KeyFrames.Add(tempOpacity);
            animation.KeyFrames.Add(tempOpacity2);
            animation.KeyFrames.Add(endFrame);

            return animation;
        }
    }
}
