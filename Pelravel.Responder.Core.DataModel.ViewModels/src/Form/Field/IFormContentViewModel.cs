/*
 * Defines the identity, automation id and visibility flags shared by all form content, which must
 * be destroyed when no longer needed.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IFormContentViewModel : IViewModel, IDestructible
    {
        string ID { get; }
        
        string AutomationId { get; }

        bool IsVisible { get; }
        
        bool IsVisibleForReadOnly { get; }
    }
}
