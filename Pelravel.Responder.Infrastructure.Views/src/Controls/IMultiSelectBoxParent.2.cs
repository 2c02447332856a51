/*
 * Implemented by a parent to be told when a MultiSelectBoxSelectedItem is removed.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls {
    public interface IMultiSelectBoxParent {
        void OnSelectedItemRemoved(MultiSelectBoxSelectedItem item);
    }
}
