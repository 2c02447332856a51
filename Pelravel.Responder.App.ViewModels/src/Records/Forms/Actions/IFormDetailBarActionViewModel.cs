/*
 * Describes a form detail bar action: its form, label and command, plus a display type the host
 * may change. It also lists where navigation may go after an action runs.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions;

public enum PostExecuteNavigation
{
    None,
    GoBack,
    GoBackNextEditableSection,
    Exit,
}

public interface IFormDetailBarActionViewModel : IDestructible, IViewModel
{
    IForm Form { get; }
    object Label { get; }
    ActionCommandBase Command { get; }
    FormActionDisplayType DisplayType { get; set; }
}
