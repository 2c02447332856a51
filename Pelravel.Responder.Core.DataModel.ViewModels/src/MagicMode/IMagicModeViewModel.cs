/*
 * Takes a composite form node as its parameter and steps the user through that node's issues for
 * the stage passed to Open, tracking FocusedIssue and NumIssues until Close. Error and field focus
 * changes elsewhere in the form reach it only through the two Notify methods, so the code owning
 * those nodes must call them to keep it current.
 */
using System;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

public interface IMagicModeViewModel
    : IParameterizedViewModel<ICompositeNodeViewModel>,
        IRequestIssueFocus,
        IDestructible
{
    event EventHandler IsOpenChanged;

    /// <summary>
    /// Holds flag indicating the specific stages the user is trying to go fix.
    /// </summary>
    CompletenessStage FixingIssuesForStage { get; }

    bool IsOpen { get; }
    IssueViewModel FocusedIssue { get; }

    /// <summary>
    /// Count of issues currently displayed.
    /// </summary>
    int NumIssues { get; }

    ICommand NextCommand { get; }
    ICommand PreviousCommand { get; }
    ICommand CloseCommand { get; }

    void Open(CompletenessStage fixingIssuesForStage);
    void Close();

    void NotifyNodeErrorsChanged(IBaseDataError errorInfo);
    void NotifyFieldFocusChanged(IPrimitiveBaseFieldViewModel field);
}
