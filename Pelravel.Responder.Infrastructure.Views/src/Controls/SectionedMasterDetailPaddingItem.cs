using System;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Size = System.Windows.Size;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class SectionedMasterDetailPaddingItem : FrameworkElement
    {
        private const double MinPaddingHeight = 100;

        /// <summary>
        /// Creates a padding item at the end of the master details to allow sufficient scrollable space for the last items/sections
        /// </summary>
        public SectionedMasterDetailPaddingItem()
        {
            // required in order that the section is included during scrolling
            // the measure of the padding is only valid once its added to the ui tree.
            // Which is after the first scroll.
            SectionedMasterDetailsControl.SetDocumentSectionId(this, "PaddingItem");
            Visibility = Visibility.Hidden;
            IsHitTestVisible = false;
            Focusable = false;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            ScrollViewer scrollViewer = this.FindVisualParent<ScrollViewer>();
            if (scrollViewer != null)
            {
                double width = double.IsPositiveInfinity(availableSize.Width) ? scrollViewer.ActualWidth : availableSize.Width;
                double height = Math.Max(MinPaddingHeight, scrollViewer.ViewportHeight - MinPaddingHeight);
                return new Size(width, height);
            }

            // Fall back on default size
            return base.MeasureOverride(availableSize);
        }
    }
}
