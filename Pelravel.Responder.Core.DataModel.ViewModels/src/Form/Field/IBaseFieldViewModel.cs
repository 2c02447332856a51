/*
 * Defines the common surface of a field view model: its label, its editability and requiredness,
 * its validity and completeness flags, and the steps that set it up and push its value back to the
 * model.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IBaseFieldViewModel : INodeViewModel, ISelectable
    {
        string Label { get; }
        
        /// <summary>
        /// Copies the view model's current value back into the underlying field model.
        /// </summary>
        void CommitToModel();
        
        void Init();

        bool IsEditable { get; }
        
        bool IsRequired { get; }
        
        bool ShowRequired { get; set; }
        
        bool IsBlocked { get; }
        
        bool IsComplete { get; }
        
        bool HasInformation { get; }
        
        bool IsValid { get; }
    }
}
