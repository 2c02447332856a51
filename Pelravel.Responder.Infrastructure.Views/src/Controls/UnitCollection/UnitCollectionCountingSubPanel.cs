/*
 * Lays out units horizontally, reports the children's desired width, and raises AllItemsFitChanged
 * whenever the items or the overflow count change, so listeners can check AllItemsFit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pelravel.Responder.Infrastructure.Views.Controls.Cards;

namespace Pelravel.Responder.Infrastructure.Views.Controls.UnitCollection
{
	public class UnitCollectionCountingSubPanel : CountingCardPanel
	{
		public event EventHandler AllItemsFitChanged;

		public bool AllItemsFit => OverflowCount == 0;

		public UnitCollectionCountingSubPanel()
		{
			Orientation = Orientation.Horizontal;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			var measureOverride = base.MeasureOverride(constraint);

			// Replaces the base width with ChildCollectionDesiredWidth while keeping the measured
			// height.
			return new Size(ChildCollectionDesiredWidth, measureOverride.Height);
		}

		/// <summary>
		/// Positive infinity counts as a valid width; only NaN and negative infinity are rejected.
		/// </summary>
		protected override bool HasValidHorizontalSize(Size constraint) =>
			!double.IsNaN(constraint.Width) && !double.IsNegativeInfinity(constraint.Width);

		protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
		{
			InvalidateMeasure();

			// Raised on every item change, even when AllItemsFit ends up unchanged, and before
			// base handling.
			AllItemsFitChanged?.Invoke(this, EventArgs.Empty);

			base.OnItemsChanged(sender, args);
		}

		protected override void OnOverflowCountChanged()
		{
			AllItemsFitChanged?.Invoke(this, EventArgs.Empty);

			base.OnOverflowCountChanged();
		}
	}
}
