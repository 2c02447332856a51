/*
 * Selection contract; CanSelect is read-only, while callers can set IsSelected.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface ISelectable
{
    bool CanSelect { get; }
    bool IsSelected { get; set; }
}
