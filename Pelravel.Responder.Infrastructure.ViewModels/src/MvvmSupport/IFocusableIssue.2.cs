namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface IFocusableIssue
{
    object ParentSection { get; }
    object ParentField { get; }
}
