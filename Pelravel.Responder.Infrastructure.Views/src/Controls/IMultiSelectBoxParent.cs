namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Describes some service that <see cref="MultiSelectBoxSelectedItem"/> can try to call.
    /// </summary>
    public interface IMultiSelectBoxParent
    {
        /// <summary>
        /// Called when a selected item is removed.
        /// </summary>
        void OnSelectedItemRemoved(MultiSelectBoxSelectedItem item);
    }
}
