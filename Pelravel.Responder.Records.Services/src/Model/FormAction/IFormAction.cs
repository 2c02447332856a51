/*
 * Defines actions whose availability callers query through CanExecute, with StateChanged telling
 * listeners to query again. Wrappers expose the action they wrap, one wrapper kind adds a
 * completeness stage, and UI actions carry one of six action types.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Records.Services.Model.FormAction;

public interface IFormAction
{
    event EventHandler? StateChanged;
    bool CanExecute();
}

public interface IFormActionWrapper : IFormAction
{
    IFormAction WrappedAction { get; }
}

public interface IMagicModeWorkflowAction : IFormActionWrapper
{
    CompletenessStage CompletenessStage { get; }
}

public interface IUIFormAction : IFormAction
{
    UIActionType ActionType { get; }
}

public enum UIActionType
{
    Info,
    CopyTo,
    DevTools,
    Duplicate,
    PrintPreview,
    ReviewForRms
}
