/*
 * Gives the first container of an items control the First template and every other item the
 * Standard one.
 */
namespace Pelravel.Responder.Infrastructure.Views.Selectors
{
    using System.Windows;
    using System.Windows.Controls;

    public class FirstOrStandardDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate First { get; set; }

        public DataTemplate Standard { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // When First declares a DataType that isn't the item's exact type, Standard wins
            // whatever the position.
            if (this.First.DataType != null && !this.First.DataType.Equals(item?.GetType()))
                return this.Standard;

            // A container outside any ItemsControl yields null, which isn't 0, so it gets
            // Standard.
            return ItemsControl.ItemsControlFromItemContainer(container)?.ItemContainerGenerator.IndexFromContainer(container) == 0
                ? this.First
                : this.Standard;
        }
    }
}
