using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// A combo box that ignores selection changes which add no items.
    /// </summary>
    public class NonClearingComboBox : ComboBox
    {
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count != 0)
            {
                base.OnSelectionChanged(e);
            }
        }
    }
}
