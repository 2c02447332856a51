using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Adds the ItemSize and GutterWidth dependency properties to the grid.
    /// If ItemSize is set, it and the GutterWidth will be considered to
    /// calculate the number of columns that can actually fit in the given
    /// width. This does not currently implement any row-wise layouting, so
    /// for example if there are 5 columns and the width permits 1-5, you
    /// could in theory end up with 1 column and have 5 rows.
    /// </summary>
    public class ResponderUniformGrid : UniformGrid
    {
        public static readonly DependencyProperty ItemSizeProperty =
            DependencyProperty.Register(nameof(ItemSize), typeof(double), typeof(ResponderUniformGrid), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty GutterWidthProperty =
            DependencyProperty.Register(nameof(GutterWidth), typeof(double), typeof(ResponderUniformGrid), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public double ItemSize
        {
            get
            {
                return (double)GetValue(ItemSizeProperty);
            }

            set
            {
                SetValue(ItemSizeProperty, value);
            }
        }

        public double GutterWidth
        {
            get
            {
                return (double)GetValue(GutterWidthProperty);
            }

            set
            {
                SetValue(GutterWidthProperty, value);
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            SetColumnCount(constraint.Width);

            if (Columns != 1 || constraint.IsEmpty)
            {
                return base.MeasureOverride(constraint);
            }

            // Super edge case: our column count should only ever be 1 if
            // the items are stacked vertically so that they can all be
            // displayed (since width and height are separate). However,
            // there is a step in base.MeasureOverride which halves the
            // available width if the constraint is uniform, functioning
            // as a failsafe against putting a customizable number of
            // items on the same row since they can have different
            // heights.

            var height = 0d;

            for(var i = 0; i < Children.Count; i++)
            {
                var child = Children[i];
                child.Measure(new Size(constraint.Width, double.MaxValue));
                height += child.DesiredSize.Height;
            }

            return new Size(constraint.Width, height);
        }

        private void SetColumnCount(double constraintWidth)
        {
            if (Children.Count == 1)
            {
                Columns = 1;
                return;
            }

            if (ItemSize <= 0)
            {
                return;
            }

            Columns = Math.Max(1, (int)Math.Floor(constraintWidth / (ItemSize + GutterWidth)));
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if(Columns != 1 || arrangeSize.IsEmpty)
            {
                base.ArrangeOverride(arrangeSize);
            }
            else
            {
                // As in MeasureOverride, this is a super edge case. Since
                // we're doing a single-column layout (see comments in
                // MeasureOverride), every item needs to be arranged so
                // that it's top and height matches where it ended up
                // stacked on the bottom of the previous child.

                var occupiedHeight = 0d;

                for (var i = 0; i < Children.Count; i++)
                {
                    var child = Children[i];
                    child.Arrange(new Rect(0, occupiedHeight, arrangeSize.Width, child.DesiredSize.Height));
                    occupiedHeight += child.DesiredSize.Height;
                }
            }

            return arrangeSize;
        }
    }
}
