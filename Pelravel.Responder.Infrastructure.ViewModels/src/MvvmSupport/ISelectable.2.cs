namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface ISelectable
{
    bool CanSelect { get; }
    bool IsSelected { get; set; }
}
