/*
 * Items control whose item containers are CountingCard elements. An item that already is a
 * CountingCard is used directly, and any other item gets a new CountingCard. Each card's
 * _isDistributed flag is set while it serves as a container and reset when released.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
    public class DistributingItemsControl : ItemsControl
    {
        static DistributingItemsControl()
        {
            // Points the default style lookup at this type, so a theme style keyed on
            // DistributingItemsControl applies.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DistributingItemsControl), new FrameworkPropertyMetadata(typeof(DistributingItemsControl)));
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CountingCard;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CountingCard();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (element is CountingCard card)
            {
                card._isDistributed = true;
            }

            base.PrepareContainerForItemOverride(element, item);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            if (element is CountingCard card)
            {
                card._isDistributed = false;
            }

            base.ClearContainerForItemOverride(element, item);
        }
    }
}
