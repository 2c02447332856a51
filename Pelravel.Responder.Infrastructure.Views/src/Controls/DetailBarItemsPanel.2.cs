/*
 * Lays out a detail bar's item presenters in one row and decides which fit and which go to the
 * bar's overflow menu. Buttons are ranked by OverflowBehaviour: Always buttons always overflow,
 * and measure gives the others space in the order Never, Primary, Secondary until the available
 * width runs out. Arrange places buttons that have a non-empty desired size from left to right in
 * the order Always, Secondary, Primary, Never, and it makes the rest zero-sized and unfocusable.
 * After each measure, the overflowed presenters are posted to the ancestor DetailBar, which
 * rebuilds its menu.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class DetailBarItemsPanel : Panel
    {
        #region Attached Properties

        /// <summary>
        /// A property to imbue rating order on a detail bar button.
        /// Attach the property to anything derived from ButtonBase.
        /// </summary>
        public static readonly DependencyProperty OverflowBehaviourProperty =
            DependencyProperty.RegisterAttached("OverflowBehaviour", typeof(OverflowBehaviour), typeof(DetailBarItemsPanel), new FrameworkPropertyMetadata(OverflowBehaviour.Secondary, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static void SetOverflowBehaviour(UIElement element, OverflowBehaviour value)
        {
            element.SetValue(OverflowBehaviourProperty, value);
        }

        public static OverflowBehaviour GetOverflowBehaviour(UIElement element)
        {
            return (OverflowBehaviour)element.GetValue(OverflowBehaviourProperty);
        }

        #endregion Attached Properties

        #region Public Methods

        /// <summary>
        /// Return the width the Primary or the Never buttons would take if none overflowed; each
        /// call measures those presenters again with unbounded width, which replaces their current
        /// measured size.
        /// </summary>
        public double MeasurePrimaryActions(Size availableSize)
        {
            return MeasureActions(OverflowBehaviour.Primary, availableSize);
        }

        public double MeasureNeverActions(Size availableSize)
        {
            return MeasureActions(OverflowBehaviour.Never, availableSize);
        }

        #endregion Public Methods

        #region Private Methods

        private double MeasureActions(OverflowBehaviour behaviour, Size availableSize)
        {
            double total = 0;

            // Example: Primary buttons 40 and 60 wide give 100, whatever the available width.
            foreach (var item in Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == behaviour))
            {
                item.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                total += item.DesiredSize.Width;
            }

            return total;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // With an empty size or an infinite width the panel cannot decide what fits, so it
            // falls back to the base measure, which measures no children and updates no overflow;
            // an infinite height is allowed.
            if (IsValidSize(availableSize))
            {
                var overflowButtons = new Dictionary<OverflowBehaviour, List<DetailBarItemPresenter>>();
                double maxHeight = 0;
                double maxWidth = 0;

                double desiredWidth = 0;
                // Reverse order visits Never, then Primary, then Secondary, then Always, each
                // group from its last child to its first, so higher-ranked buttons claim space
                // first.
                foreach (var button in OrderedButtons().Reverse())
                {
                    if (button.OverflowBehaviour != OverflowBehaviour.Always)
                    {
                        button.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                        // maxWidth keeps every measured width, fitting or not, so once one button
                        // overflows every later one overflows too. Example: width 100 and buttons
                        // visited as 40 (Never), 50 (Primary), then 30 and 5 (Secondary): totals
                        // 40 and 90 fit, 120 and 125 do not, so desiredWidth is 90 and both
                        // Secondary buttons overflow, although the 5-wide one would fit alone.
                        maxWidth += button.DesiredSize.Width;
                        if (maxWidth <= availableSize.Width)
                        {
                            desiredWidth += button.DesiredSize.Width;
                        }
                        else
                        {
                            //When we can't fit a button into the available space, return the size of the button to 0;
                            //This ensures that we don't allocate more space than is needed, but also mean that the 
                            //layout pass will ALWAYS be different to the measure pass. Without multiple layout passes
                            //It's not possible to layout buttons based on their order and honour available space...
                            button.Measure(Size.Empty);
                            AddToOverflowDictionary(overflowButtons, button);
                        }
                    }
                    else
                    {
                        // Always buttons are never given space.
                        button.Measure(Size.Empty);
                        AddToOverflowDictionary(overflowButtons, button);
                    }
                    // Height comes from each button's final measured size, including the
                    // overflowed ones.
                    maxHeight = Math.Max(maxHeight, button.DesiredSize.Height);
                }

                UpdateOverflow(overflowButtons);
                // Width is only what the fitting buttons need, not the available width.
                return new Size(desiredWidth, maxHeight);
            }
            return base.MeasureOverride(availableSize);
        }

        private static void AddToOverflowDictionary(Dictionary<OverflowBehaviour, List<DetailBarItemPresenter>> overflowButtons, DetailBarItemPresenter button)
        {
            var behaviour = button.OverflowBehaviour;
            if (!overflowButtons.ContainsKey(behaviour))
            {
                overflowButtons[behaviour] = new List<DetailBarItemPresenter>();
            }

            // Inserting at the front undoes the reversed visiting order, so each list keeps child
            // order; UpdateOverflow uses only the set of buttons and takes its order from
            // OrderedButtons.
            overflowButtons[behaviour].Insert(0, button);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double previous = 0;
            foreach (var button in OrderedButtons())
            {
                // Buttons collapsed during measure have an empty or zero desired size.
                if (!IsEmptySize(button.DesiredSize))
                {
                    // Centred vertically: a height of 48 and a 32-high button give a top of 8.
                    double top = (finalSize.Height - button.DesiredSize.Height) / 2;
                    button.Arrange(new Rect(previous, top, button.DesiredSize.Width, button.DesiredSize.Height));

                    // Only placed buttons stay in the keyboard focus order, through the
                    // presenter's SetChildFocusable.
                    button.SetChildFocusable(true);
                    previous += button.DesiredSize.Width;
                }
                else
                {
                    button.Arrange(new Rect(0, 0, 0, 0));
                    button.SetChildFocusable(false);
                }
            }

            // Returns the width actually used, not the final width offered.
            return new Size(previous, finalSize.Height);
        }

        /// <summary>
        /// Yields presenters grouped as Always, Secondary, Primary, Never, each group in child
        /// order; children that are not DetailBarItemPresenter are never yielded, so measure and
        /// arrange skip them.
        /// </summary>
        private System.Collections.Generic.IEnumerable<DetailBarItemPresenter> OrderedButtons()
        {
            //Match ALways first;
            var alwaysButtons = Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == OverflowBehaviour.Always);
            foreach (var button in alwaysButtons)
            {
                yield return button;
            }

            //Match Secondary next;
            var secondaryButtons = Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == OverflowBehaviour.Secondary);
            foreach (var button in secondaryButtons)
            {
                yield return button;
            }

            //Match Primary next;
            var primaryButtons = Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == OverflowBehaviour.Primary);
            foreach (var button in primaryButtons)
            {
                yield return button;
            }

            //Match Never next;
            var neverButtons = Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == OverflowBehaviour.Never);
            foreach (var button in neverButtons)
            {
                yield return button;
            }
        }

        private bool IsValidSize(Size size)
        {
            return !size.IsEmpty && !double.IsInfinity(size.Width);
        }

        private bool IsEmptySize(Size size)
        {
            return size == Size.Empty || (size.Width == 0 && size.Height == 0);
        }

        private void UpdateOverflow(Dictionary<OverflowBehaviour, List<DetailBarItemPresenter>> overflowButtons)
        {
            //We need to retain the original order buttons appear in the DetailBar for ease of accessibility;
            var overflowed = new HashSet<DetailBarItemPresenter>(overflowButtons.SelectMany(x => x.Value));
            // The list is built now, in display order, but handed over later.
            var visibleButtons = OrderedButtons().Where(overflowed.Contains).ToList();
            // Posted at Render priority instead of being called during measure, so the DetailBar's
            // menu is rebuilt outside this layout pass; the ancestor is looked up when the
            // operation runs, and nothing happens if there is none.
            Dispatcher?.InvokeAsync(() =>
            {
                var detailBar = this.FindVisualParent<DetailBar>();
                detailBar?.UpdateOverflow(visibleButtons);
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        #endregion Private Methods
    }
}
