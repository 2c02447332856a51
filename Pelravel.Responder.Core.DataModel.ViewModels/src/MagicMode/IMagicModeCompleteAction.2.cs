using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode
{
    /// <summary>
    /// Complete Action of Magic Mode
    /// </summary>
    public interface IMagicModeCompleteAction
    {
        /// <summary>
        /// Gets the label
        /// </summary>
        object Label { get; }

        /// <summary>
        /// Gets the Command
        /// </summary>
        ActionCommand Command { get; }

        /// <summary>
        /// Notify the change of the magic mode state to the Complete Action
        /// </summary>
        /// <param name="completenessStage">current completeness stage</param>
        void MagicModeChanged(CompletenessStage completenessStage);
    }
}
