/*
 * Marks a form action as a developer tool, shown in the dev tools menu rather than in the form's
 * top-level actions.
 */
namespace Pelravel.Responder.App.Services.Records.Model.FormAction;

public interface IDevToolsFormAction : IFormAction;
