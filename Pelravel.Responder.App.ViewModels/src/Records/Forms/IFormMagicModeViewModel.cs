/*
 * Contract for a form's issue-resolution panel. It takes its form node as the view model parameter
 * and can ask for focus on an issue. It also exposes the submit action's view model and a separate
 * flag for whether to show it.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Forms;

/// <summary>
/// View model for the MagicMode panel on a Form. It can create a MagicModeResolution which can be used to
/// analyse a form, in context of the workspace, to provide potential resolution actions for any identified issues.
/// </summary>
public interface IFormMagicModeViewModel
    : IMagicModeViewModel,
        IRequestIssueFocus,
        IParameterizedViewModel<ICompositeNodeViewModel>
{
    /// <summary>
    /// View model regarding the state of the submit button.
    /// </summary>
    IMagicModeCompleteAction CompleteActionViewModel { get; }
    bool ShowCompleteAction { get; }
}
