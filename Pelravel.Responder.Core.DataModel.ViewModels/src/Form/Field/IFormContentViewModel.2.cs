/*
 * Base form content contract: identity, an automation id, and visibility in edit and read-only
 * modes.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IFormContentViewModel : IDestructible
    {
        string ID { get; }
        
        string AutomationId { get; }

        bool IsVisible { get; }
        
        bool IsVisibleForReadOnly { get; }
    }
}
