/*
 * A wrapping workflow action that states whether it supports online validation and which
 * completeness stage it belongs to.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.App.Services.Records.Model.FormAction;
public interface IMagicModeWorkflowAction : IFormActionWrapper
{
    bool SupportsOnlineValidation { get; }
    CompletenessStage CompletenessStage { get; }
}
