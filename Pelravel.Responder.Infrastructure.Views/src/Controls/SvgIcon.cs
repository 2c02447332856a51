/*
 * Shows a vector icon scaled to whatever space it gets, by hosting a fixed-size renderer inside a
 * Viewbox. When Source or SupportColourOverride changes, the old drawing's bindings are cleared
 * and a new DrawingGroup is built from the Source Uri. If overriding is on, each shape's fill and
 * pen are bound back to this control's Fill, Stroke and StrokeThickness, so later colour changes
 * flow through those bindings without rebuilding the drawing. The control is also its own
 * read-only UI Automation value provider, reporting the Source string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public sealed class SvgIcon : Viewbox, IValueProvider
    {
        /// <summary>
        /// Width and height, in device-independent units, of the inner renderer; the Viewbox scales
        /// this square to the control's final size.
        /// </summary>
        public const double DefaultSize = 24;

        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source",
                typeof(Uri),
                typeof(SvgIcon),
                new FrameworkPropertyMetadata(null,
                    OnSourceChanged));


        /// <summary>
        /// When false, no bindings are attached and the drawing keeps its own colours; it shares
        /// the Source callback, so changing it rebuilds the drawing.
        /// </summary>
        public static readonly DependencyProperty SupportColourOverrideProperty =
            DependencyProperty.Register("SupportColourOverride",
                typeof(bool),
                typeof(SvgIcon),
                new PropertyMetadata(true,
                    OnSourceChanged));

        /// <summary>
        /// Black unless set, and applied only to shapes that already had a fill brush.
        /// </summary>
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill",
                typeof(Brush),
                typeof(SvgIcon),
                new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// Null here and a zero StrokeThickness mean the pens added during binding draw nothing
        /// until both are set.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke",
                typeof(Brush),
                typeof(SvgIcon),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness",
                typeof(double),
                typeof(SvgIcon),
                new FrameworkPropertyMetadata(0.0));

        static SvgIcon()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SvgIcon),
                new FrameworkPropertyMetadata(typeof(SvgIcon)));
        }

        /// <summary>
        /// The renderer is created once and found again through Child; OnSourceChanged does nothing
        /// if Child has been replaced by something else.
        /// </summary>
        public SvgIcon()
        {
            var svgRenderOptions = new SvgIconRenderer(DefaultSize);
            Child = svgRenderOptions;
        }



        public Uri Source
        {
            get => (Uri)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool SupportColourOverride
        {
            get => (bool)GetValue(SupportColourOverrideProperty);
            set => SetValue(SupportColourOverrideProperty, value);
        }

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }




        /// <summary>
        /// Shared change callback for Source and SupportColourOverride.
        /// </summary>
        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SvgIcon svg)
                svg.OnSourceChanged();
        }


        private void OnSourceChanged()
        {
            if (Child is not SvgIconRenderer renderer)
                return;

            // The outgoing drawing's bindings point at this control, so they are removed first and
            // the discarded drawing stops following this control's brushes.
            if (renderer.DrawingGroup != null)
                ClearBindings(renderer.DrawingGroup);

            // A null result gives an empty icon: no bindings are set and the renderer draws
            // nothing.
            var drawingGroup = ResourceHelper.GenerateDrawingGroup(Source, null);

            if (drawingGroup != null && SupportColourOverride)
                SetBindings(drawingGroup);

            renderer.RenderDrawing(drawingGroup);
        }

        /// <summary>
        /// Walks the group tree depth first, clearing bindings on each group, each GeometryDrawing
        /// and that drawing's brush and pen; other drawing kinds are left as they are.
        /// </summary>
        private void ClearBindings(DrawingGroup group)
        {
            var items = group.Children;
            BindingOperations.ClearAllBindings(group);

            for (var i = 0; i < items.Count; i++)
            {
                var drawing = items[i];

                if (drawing is DrawingGroup subGroup)
                {
                    ClearBindings(subGroup);
                }
                else if (drawing is GeometryDrawing geometryDrawing)
                {
                    BindingOperations.ClearAllBindings(geometryDrawing);

                    if (geometryDrawing.Brush != null)
                        BindingOperations.ClearAllBindings(geometryDrawing.Brush);

                    if (geometryDrawing.Pen != null)
                        BindingOperations.ClearAllBindings(geometryDrawing.Pen);
                }
            }
        }

        /// <summary>
        /// Walks the same tree as ClearBindings; all bindings run one way, from this control into
        /// the drawing objects, which are changed in place.
        /// </summary>
        private void SetBindings(DrawingGroup group)
        {
            var items = group.Children;
            BindingOperations.ClearAllBindings(group);

            for (int i = 0; i < items.Count; i++)
            {
                var drawing = items[i];

                if (drawing is DrawingGroup subgroup)
                {
                    SetBindings(subgroup);
                }
                else if (drawing is GeometryDrawing geometryDrawing)
                {
                    // Only shapes that already have a brush get the Fill binding, so outline-only
                    // shapes stay unfilled.
                    if (geometryDrawing.Brush != null)
                    {
                        var fillBinding = new Binding("Fill")
                        {
                            Source = this,
                            Mode = BindingMode.OneWay
                        };

                        BindingOperations.SetBinding(geometryDrawing,
                            GeometryDrawing.BrushProperty, fillBinding);
                    }

                    // Shapes with no pen get one so the Stroke and StrokeThickness bindings have a
                    // target.
                    geometryDrawing.Pen ??= new Pen();

                    var strokeBinding = new Binding("Stroke")
                    {
                        Source = this,
                        Mode = BindingMode.OneWay
                    };

                    var strokethicknessBinding = new Binding("StrokeThickness")
                    {
                        Source = this,
                        Mode = BindingMode.OneWay
                    };

                    BindingOperations.SetBinding(geometryDrawing.Pen,
                        Pen.BrushProperty, strokeBinding);

                    BindingOperations.SetBinding(geometryDrawing.Pen,
                        Pen.ThicknessProperty, strokethicknessBinding);
                }
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SvgIconAutomationPeer(this);
        }

        /// <summary>
        /// IsReadOnly is true, so automation clients get the value for reading only; Value is
        /// Source's original string, or null when no Source is set.
        /// </summary>
        public bool IsReadOnly => true;

        public string Value =>
            Source?.OriginalString;

        public void SetValue(string value)
        {
        }
    }
}
