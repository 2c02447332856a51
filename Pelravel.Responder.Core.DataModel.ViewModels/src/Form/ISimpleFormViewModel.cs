/*
 * Defines a composite node that can request focus and exposes its own magic-mode view model.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    /// <summary>
    ///     An interface for simple field lists.
    /// </summary>
    public interface ISimpleFormViewModel : ICompositeNodeViewModel, IRequestFocus
    {
        IMagicModeViewModel MagicMode { get; }
    }
}
