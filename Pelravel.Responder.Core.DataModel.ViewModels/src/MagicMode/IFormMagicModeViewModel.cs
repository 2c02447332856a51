using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode
{
    /// <summary>
    /// Magic Mode for Complete Form
    /// </summary>
    public interface IFormMagicModeViewModel : IMagicModeViewModel, IRequestIssueFocus, IDestructible
    {
        /// <summary>
        /// Gets the Complete Action
        /// </summary>
        IMagicModeCompleteAction CompleteActionViewModel { get; }

        /// <summary>
        /// Gets a value indicating whether show the Complete Action or not
        /// </summary>
        bool ShowCompleteAction { get; }
    }
}
