/*
 * Defines a selectable navigation root that has an id, visibility flags for normal and read-only
 * display, and an editability flag.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface IFormNavigationRoot : ISelectable
    {
        string ID { get;  }

        bool IsVisible { get; }

        bool IsVisibleForReadOnly { get; }

        bool IsEditable { get; }
    }
}
