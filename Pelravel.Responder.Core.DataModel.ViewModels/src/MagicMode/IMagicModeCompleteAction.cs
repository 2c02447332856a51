using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode
{
    /// <summary>
    /// Complete action control
    /// </summary>
    public interface IMagicModeCompleteAction
    {
        /// <summary>
        /// Label for the action
        /// </summary>
        object? Label { get; }

        /// <summary>
        /// Flag to indicate if the action supports online validation
        /// </summary>
        bool SupportsOnlineValidation => false;

        /// <summary>
        /// Command control is associated with
        /// </summary>
        ActionCommandBase Command { get; }

        /// <summary>
        /// Handle the change to the completeness state
        /// </summary>
        /// <param name="completenessStage">The new completeness state</param>
        void MagicModeChanged(CompletenessStage completenessStage);
    }
}
