/*
 * Item container for CountingCard that takes its default style from the theme entry keyed by its
 * own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
	public class CountingCardItem : ContentPresenter
	{
		static CountingCardItem()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CountingCardItem), new FrameworkPropertyMetadata(typeof(CountingCardItem)));
		}
	}
}
