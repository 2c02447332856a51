/*
 * Asks for magic mode to be opened or closed for one form; the private constructor leaves the two
 * factories as the only way to build it. Only an open request carries the completeness stage and
 * the action for completion. A close request leaves the stage at its default and the action null.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

public class MagicModeRequestMessage
{
    private MagicModeRequestMessage(string formId, bool openRequested)
    {
        FormId = formId;
        Open = openRequested;
    }
    
    public string FormId { get; }
    public bool Open { get; }
    public CompletenessStage CompletenessStage { get; private init; }
    public IMagicModeCompleteAction? CompleteAction { get; private init; }

    public static MagicModeRequestMessage RequestOpen(string formId, CompletenessStage nextStage, IMagicModeCompleteAction completeActionViewModel)
    {
        return new MagicModeRequestMessage(formId, true) { CompletenessStage = nextStage, CompleteAction = completeActionViewModel };
    }

    public static MagicModeRequestMessage RequestClose(string formId)
    {
        return new MagicModeRequestMessage(formId, false);
    }
}
