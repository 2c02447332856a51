/*
 * Selectable root for form navigation with visibility and editability flags. Its ID is redeclared
 * with new.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface IFormNavigationRoot : ISelectable
    {
        new string ID { get; }
        bool IsVisible { get; }
        bool IsVisibleForReadOnly { get; }
        bool IsEditable { get; }
    }
}
