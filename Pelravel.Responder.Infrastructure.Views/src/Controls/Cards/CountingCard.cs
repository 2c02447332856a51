/*
 * Hosts a header and a list of items, wraps each item in a CountingCardItem container, and keeps a
 * flag, ShowOverflowContent, that says whether an overflow indicator should appear. The flag is
 * derived from OverflowingContent and OverflowCount. It is recomputed whenever either of them
 * changes and whenever a template is applied, so a template can bind to one flag instead of
 * combining both inputs. OverflowCount is reset to zero whenever a new items source is set, so a
 * count from the old list never keeps the indicator visible.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
	public class CountingCard : HeaderedItemsControl
	{
		static CountingCard()
		{
			// Points the default style lookup at this type, so the theme style keyed by
			// CountingCard supplies the template.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CountingCard), new FrameworkPropertyMetadata(typeof(CountingCard)));
		}

		/// <summary>
		/// Content and template pairs for the empty state and the overflow indicator. Only
		/// OverflowingContent has a change callback, because it is one of the two inputs of
		/// ShowOverflowContent.
		/// </summary>
		public static readonly DependencyProperty NoItemContentProperty =
			DependencyProperty.Register("NoItemContent", typeof(object), typeof(CountingCard), new PropertyMetadata(null));

		public static readonly DependencyProperty NoItemContentTemplateProperty =
			DependencyProperty.Register("NoItemContentTemplate", typeof(DataTemplate), typeof(CountingCard), new PropertyMetadata(null));

		public static readonly DependencyProperty OverflowingContentProperty =
			DependencyProperty.Register("OverflowingContent", typeof(object), typeof(CountingCard), new PropertyMetadata(null, OnOverflowingContentChanged));

		public static readonly DependencyProperty OverflowingContentTemplateProperty =
			DependencyProperty.Register("OverflowingContentTemplate", typeof(DataTemplate), typeof(CountingCard), new PropertyMetadata(null));

		public static readonly DependencyProperty IsUpdatingProperty =
			DependencyProperty.Register("IsUpdating", typeof(bool), typeof(CountingCard), new FrameworkPropertyMetadata(false));

		public object NoItemContent
		{
			get { return GetValue(NoItemContentProperty); }
			set { SetValue(NoItemContentProperty, value); }
		}

		public DataTemplate NoItemContentTemplate
		{
			get { return (DataTemplate)GetValue(NoItemContentTemplateProperty); }
			set { SetValue(NoItemContentTemplateProperty, value); }
		}

		public object OverflowingContent
		{
			get { return GetValue(OverflowingContentProperty); }
			set { SetValue(OverflowingContentProperty, value); }
		}

		public DataTemplate OverflowingContentTemplate
		{
			get { return (DataTemplate)GetValue(OverflowingContentTemplateProperty); }
			set { SetValue(OverflowingContentTemplateProperty, value); }
		}

		public bool IsUpdating
		{
			get { return (bool)GetValue(IsUpdatingProperty); }
			set { SetValue(IsUpdatingProperty, value); }
		}

		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.Register("Command", typeof(ICommand), typeof(CountingCard), new PropertyMetadata(null));

		public static readonly DependencyProperty CommandParameterProperty =
			DependencyProperty.Register("CommandParameter", typeof(object), typeof(CountingCard), new PropertyMetadata(null));

		/// <summary>
		/// Any change, including a change back to zero, recomputes ShowOverflowContent through
		/// OnOverflowCountChanged.
		/// </summary>
		public static readonly DependencyProperty OverflowCountProperty =
			DependencyProperty.Register("OverflowCount", typeof(int), typeof(CountingCard), new PropertyMetadata(0, OnOverflowCountChanged));

		public static readonly DependencyProperty ShowOverflowContentProperty =
			DependencyProperty.Register("ShowOverflowContent", typeof(bool), typeof(CountingCard), new PropertyMetadata(false));

		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register("Orientation", typeof(Orientation), typeof(CountingCard), new PropertyMetadata(Orientation.Horizontal));

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public int OverflowCount
		{
			get { return (int)GetValue(OverflowCountProperty); }
			set { SetValue(OverflowCountProperty, value); }
		}

		public bool ShowOverflowContent
		{
			get { return (bool)GetValue(ShowOverflowContentProperty); }
			// Within this class only UpdateShowOverflowContent writes this value.
			private set { SetValue(ShowOverflowContentProperty, value); }
		}

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// Set by DistributingItemsControl while the card is one of its items, whose panel then
		/// shares the rows out through DisplayRows.
		/// </summary>
		internal bool _isDistributed;

		public static readonly DependencyProperty DisplayRowsProperty =
			DependencyProperty.Register("DisplayRows", typeof(int), typeof(CountingCard), new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty MaxRowsProperty =
			DependencyProperty.Register("MaxRows", typeof(int), typeof(CountingCard), new FrameworkPropertyMetadata(int.MaxValue, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public int DisplayRows
		{
			get { return (int)GetValue(DisplayRowsProperty); }
			set { SetValue(DisplayRowsProperty, value); }
		}

		public int MaxRows
		{
			get { return (int)GetValue(MaxRowsProperty); }
			set { SetValue(MaxRowsProperty, value); }
		}

		/// <summary>
		/// The rows that a panel inside a card may fill: the distributed share while the card is
		/// distributed, otherwise MaxRows. A panel outside any card is not limited.
		/// </summary>
		public static CardInfo GetCardInfo(DependencyObject element)
		{
			var card = element.FindVisualParent<CountingCard>();
			return card == null
				? new CardInfo(int.MaxValue, int.MaxValue, false)
				: new CardInfo(card._isDistributed ? card.DisplayRows : card.MaxRows, card.MaxRows, card.IsUpdating);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Recomputes the flag when a template is applied, which covers both inputs having been
			// set before the template existed.
			UpdateShowOverflowContent();
		}

		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			// Items that are already CountingCardItem instances act as their own containers. Any
			// other item gets a new CountingCardItem from GetContainerForItemOverride.
			return item is CountingCardItem;
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new CountingCardItem();
		}

		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			// Cleared before the base call, so ShowOverflowContent turns false at once and stays
			// false until something sets a count for the new items.
			OverflowCount = 0;

			base.OnItemsSourceChanged(oldValue, newValue);
		}

		private static void OnOverflowingContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var instance = d as CountingCard;
			instance?.UpdateShowOverflowContent();
		}

		private static void OnOverflowCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var instance = d as CountingCard;
			instance?.UpdateShowOverflowContent();
		}

		private void UpdateShowOverflowContent()
		{
			// Example: OverflowingContent set and OverflowCount 3 gives true, while OverflowCount
			// 0 or a null OverflowingContent gives false.
			ShowOverflowContent = (OverflowingContent != null && OverflowCount > 0);
		}
	}
}
