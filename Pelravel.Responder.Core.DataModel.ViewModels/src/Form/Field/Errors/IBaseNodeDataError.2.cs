using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    /// <summary>
    /// Node level data error
    /// </summary>
    public interface IBaseNodeDataError : IBaseDataError, IFormContentViewModel, IDestructible
    {
        /// <summary>
        /// Gets the stage that is blocked because there are node errors.
        /// </summary>
        CompletenessStage BlockedStages { get; }
    }
}
