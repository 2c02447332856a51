/*
 * Lays out the item containers of the enclosing ItemsControl in a single row or column and stops
 * generating containers once the available width or height is used up. Measuring first shrinks
 * every existing child to zero. It then generates and measures items in order from the first,
 * counting only those that fit, and measures the child that crosses the limit again at zero size.
 * The number of items that did not fit is written to OverflowCount. Arranging stacks every child
 * by its desired size, so children left at zero take no space.
 */
using System;
using System.Linq;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
	public class CountingCardPanel : VirtualizingPanel
	{
		public static readonly DependencyProperty OverflowCountProperty =
			DependencyProperty.Register("OverflowCount", typeof(int), typeof(CountingCardPanel), new PropertyMetadata(0, OnOverflowCountPropertyChanged));

		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register("Orientation", typeof(Orientation), typeof(CountingCardPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		public int OverflowCount
		{
			get { return (int)GetValue(OverflowCountProperty); }
			set { SetValue(OverflowCountProperty, value); }
		}

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		private ItemsControl _itemsControl;
		public ItemsControl ItemsControl
		{
			// Found by walking up the visual tree on first use, then cached. Measuring reads
			// Items.Count from it, so the panel has to sit inside an ItemsControl.
			get { return _itemsControl ?? (_itemsControl = UIHelper.FindVisualParent<ItemsControl>(this)); }
		}

		/// <summary>
		/// Horizontal measuring stores the summed width here and vertical measuring the summed
		/// height; both sums include the child that overflowed.
		/// </summary>
		protected double ChildCollectionDesiredWidth { get; set; }
		protected double ChildCollectionDesiredHeight { get; set; }

		protected override Size MeasureOverride(Size constraint)
		{
			// Zeroing every child first means children not reached in this pass, such as ones that
			// fitted in an earlier, larger layout, keep a zero desired size and collapse when
			// arranged.
			ResetMeasure();

			int childrenCount;

			Size result = Orientation == Orientation.Horizontal
				? MeasureHorizontal(constraint, out childrenCount)
				: MeasureVertical(constraint, out childrenCount);

			// Example: 5 items with 2 fitting gives OverflowCount 3. When the constraint is not
			// finite, no child is counted, so OverflowCount becomes the full item count.
			OverflowCount = ItemsControl.Items.Count - childrenCount;

			return result;
		}

		private Size MeasureHorizontal(Size constraint, out int childrenCount)
		{
			childrenCount = 0;

			if (HasValidHorizontalSize(constraint))
			{
				// Children measure with no limit in either direction so each reports its natural
				// size, and the running total decides what fits.
				var infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
				var zeroSize = new Size(0, 0);

				var cardsCount = ItemsControl.Items.Count;

				IItemContainerGenerator generator = GetItemContainerGenerator();
				GeneratorPosition generatorPosition = generator.GeneratorPositionFromIndex(0);
				// For item 0 the position is either Index 0 with Offset 0 when it already has a
				// container, or Index -1 with Offset 1 when it has none. Both cases give 0, so
				// generation starts at item 0 and at child index 0.
				int generatorOffset = generatorPosition.Offset == 0 ? generatorPosition.Index : generatorPosition.Index + 1;

				double totalWidth = 0;
				double totalHeight = 0;

				using (generator.StartAt(generatorPosition, GeneratorDirection.Forward, true))
				{
					// Stops at the end of the items, or once the summed width reaches the
					// constraint. A total exactly equal to the width ends the loop with that child
					// counted. Example: width 300 with children of 120, 100 and 90 counts the
					// first two (total 220), and then 310 overflows.
					while (generatorOffset < cardsCount && totalWidth < constraint.Width)
					{
						UIElement child = (UIElement)generator.GenerateNext(out bool added);

						// New containers, and generated ones not yet in the panel, are inserted at
						// their item index so child order matches item order, and the generator
						// then prepares them.
						if (added || !InternalChildren.Contains(child))
						{
							if (generatorOffset >= InternalChildren.Count)
								AddInternalChild(child);
							else
								InsertInternalChild(generatorOffset, child);

							generator.PrepareItemContainer(child);
						}

						child.Measure(infiniteSize);

						totalWidth += child.DesiredSize.Width;

						if (totalWidth > constraint.Width)
						{
							// The overflowing child is measured again at zero so it collapses when
							// arranged. It is not counted, and the loop ends because the total now
							// exceeds the width.
							child.Measure(zeroSize);
						}
						else
						{
							totalHeight = Math.Max(totalHeight, child.DesiredSize.Height);
							childrenCount++;
						}

						generatorOffset++;
					}
				}

				ChildCollectionDesiredWidth = totalWidth;

				// Claims the full available width whatever the children need, and the height of
				// the tallest counted child.
				return new Size(constraint.Width, totalHeight);
			}

			// An infinite or NaN width generates nothing and leaves childrenCount at 0.
			return base.MeasureOverride(constraint);
		}

		private Size MeasureVertical(Size constraint, out int childrenCount)
		{
			childrenCount = 0;

			if (HasValidVerticalSize(constraint))
			{
				// In vertical mode each child is still limited to the available width, and only
				// the height is left open.
				var infiniteSize = new Size(constraint.Width, double.PositiveInfinity);
				var zeroSize = new Size(0, 0);

				var cardsCount = ItemsControl.Items.Count;

				IItemContainerGenerator generator = GetItemContainerGenerator();
				GeneratorPosition generatorPosition = generator.GeneratorPositionFromIndex(0);
				int generatorOffset = generatorPosition.Offset == 0 ? generatorPosition.Index : generatorPosition.Index + 1;

				double totalWidth = 0;
				double totalHeight = 0;

				using (generator.StartAt(generatorPosition, GeneratorDirection.Forward, true))
				{
					// Same rule as the horizontal case, applied to heights: the child whose height
					// pushes the total past the constraint is zeroed and not counted.
					while (generatorOffset < cardsCount && totalHeight < constraint.Height)
					{
						UIElement child = (UIElement)generator.GenerateNext(out bool added);

						if (added || !InternalChildren.Contains(child))
						{
							if (generatorOffset >= InternalChildren.Count)
								AddInternalChild(child);
							else
								InsertInternalChild(generatorOffset, child);

							generator.PrepareItemContainer(child);
						}

						child.Measure(infiniteSize);

						totalHeight += child.DesiredSize.Height;

						if (totalHeight > constraint.Height)
						{
							child.Measure(zeroSize);
						}
						else
						{
							totalWidth = Math.Max(totalWidth, child.DesiredSize.Width);
							childrenCount++;
						}

						generatorOffset++;
					}
				}

				ChildCollectionDesiredHeight = totalHeight;

				// Claims the full available height and the width of the widest counted child.
				return new Size(totalWidth, constraint.Height);
			}

			return base.MeasureOverride(constraint);
		}

		private void ResetMeasure()
		{
			Size zero = new Size(0, 0);

			for (int i = 0; i < InternalChildren.Count; i++)
			{
				InternalChildren[i].Measure(zero);
			}
		}

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			// Ignores arrangeSize and places every child, including zero-sized ones, one after
			// another at its desired size along the chosen axis.
			if (Orientation == Orientation.Horizontal)
			{
				ArrangeHorizontal();
			}
			else
			{
				ArrangeVertical();
			}

			return arrangeSize;
		}

		private void ArrangeHorizontal()
		{
			double x = 0;

			for (int i = 0; i < InternalChildren.Count; i++)
			{
				var child = InternalChildren[i];
				child.Arrange(new Rect(x, 0, child.DesiredSize.Width, child.DesiredSize.Height));
				x += child.DesiredSize.Width;
			}
		}

		private void ArrangeVertical()
		{
			double y = 0;

			for (int i = 0; i < InternalChildren.Count; i++)
			{
				var child = InternalChildren[i];
				child.Arrange(new Rect(0, y, child.DesiredSize.Width, child.DesiredSize.Height));
				y += child.DesiredSize.Height;
			}
		}

		protected virtual bool HasValidHorizontalSize(Size constraint)
		{
			// Virtual so that a subclass can change which widths are accepted. Returns false for
			// an infinite or NaN width, which sends measuring to the base panel.
			return !double.IsNaN(constraint.Width) && !double.IsInfinity(constraint.Width);
		}

		private bool HasValidVerticalSize(Size constraint)
		{
			return !double.IsNaN(constraint.Height) && !double.IsInfinity(constraint.Height);
		}

		private IItemContainerGenerator GetItemContainerGenerator()
		{
			// Reading InternalChildren first makes the panel connect to its item container
			// generator, which can otherwise still be null when measuring begins.
			var children = InternalChildren;

			return ItemContainerGenerator;
		}

		private static void OnOverflowCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var instance = d as CountingCardPanel;
			instance?.OnOverflowCountChanged();
		}

		/// <summary>
		/// Empty hook that subclasses can override. It runs after each change of OverflowCount, and
		/// those changes happen during measure.
		/// </summary>
		protected virtual void OnOverflowCountChanged()
		{
		}
	}
}
