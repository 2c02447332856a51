/*
 * Displays a signature as ink on an InkCanvas found in the template as PART_Canvas, drawing
 * existing and new strokes in the colour of SignatureBrush. The Signature value is cast to a
 * StrokeCollection and assigned as the canvas's strokes, so the canvas draws into that same
 * object. The control listens to the value's Updated event and recolours the strokes when it
 * fires. The canvas exists only once the template is applied, so OnApplyTemplate repeats both the
 * stroke assignment and the colouring.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Signature;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class FormSignatureControl : Control
    {
        public static readonly DependencyProperty SignatureBrushProperty =
        DependencyProperty.Register(
            nameof(SignatureBrush),
            typeof(SolidColorBrush),
            typeof(FormSignatureControl),
            new PropertyMetadata(Brushes.Black, OnSignatureBrushChanged));

        public static readonly DependencyProperty SignatureProperty =
       DependencyProperty.Register(
           nameof(Signature),
           typeof(IBindableSignatureValue),
           typeof(FormSignatureControl),
           new PropertyMetadata(default, OnSignatureChanged));

        private InkCanvas _canvas;

        static FormSignatureControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FormSignatureControl), new FrameworkPropertyMetadata(typeof(FormSignatureControl)));
        }

        public SolidColorBrush SignatureBrush
        {
            get => (SolidColorBrush)GetValue(SignatureBrushProperty);
            set => SetValue(SignatureBrushProperty, value);
        }

        public IBindableSignatureValue Signature
        {
            get => (IBindableSignatureValue)GetValue(SignatureProperty);
            set => SetValue(SignatureProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _canvas = Template.FindName("PART_Canvas", this) as InkCanvas;

            if (_canvas != null)
            {
                // Pressure is ignored, so new strokes are drawn at a uniform width.
                _canvas.DefaultDrawingAttributes.IgnorePressure = true;
            }

            UpdateCanvasStrokes();
            UpdateSignatureColor();
        }

        private static void OnSignatureBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FormSignatureControl control)
            {
                control.UpdateSignatureColor();
            }
        }

        private static void OnSignatureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FormSignatureControl control)
            {
                control.OnSignatureChanged((IBindableSignatureValue)e.OldValue, (IBindableSignatureValue)e.NewValue);
                control.UpdateSignatureColor();
            }
        }

        private void OnSignatureChanged(IBindableSignatureValue oldValue, IBindableSignatureValue newValue)
        {
            // Unsubscribing from the previous value stops it from calling back into this control
            // after it has been replaced.
            if (oldValue != null)
                oldValue.Updated -= OnSignatureUpdated;

            if (newValue != null)
                newValue.Updated += OnSignatureUpdated;

            UpdateCanvasStrokes();
            UpdateSignatureColor();
        }

        private void OnSignatureUpdated(object sender, System.EventArgs e)
        {
            UpdateSignatureColor();
        }

        private void UpdateSignatureColor()
        {
            if (_canvas != null)
            {
                // A null brush falls back to black, the property's default. Only the brush's Color
                // is used, so the brush's own Opacity is not applied.
                var brush = SignatureBrush ?? Brushes.Black;
                _canvas.DefaultDrawingAttributes.Color = brush.Color;

                // Recolouring every existing stroke covers strokes loaded from Signature or drawn
                // before the brush changed; the default attributes cover strokes drawn afterwards.
                foreach (Stroke stroke in _canvas.Strokes)
                {
                    stroke.DrawingAttributes.Color = brush.Color;
                }
            }
        }

        private void UpdateCanvasStrokes()
        {
            if (_canvas != null)
            {
                // The Signature value must itself be a StrokeCollection, or the cast throws
                // InvalidCastException. With no Signature, the canvas gets an empty collection
                // that is linked to no value.
                _canvas.Strokes = Signature != null ? (StrokeCollection)Signature : new StrokeCollection();
            }
        }
    }

}
