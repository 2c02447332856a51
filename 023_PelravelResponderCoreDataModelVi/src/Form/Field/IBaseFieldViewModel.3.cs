using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IBaseFieldViewModel : INodeViewModel, ISelectable
    {
        string Label { get; }
      
        bool IsEditable { get; }
        
        bool IsRequired { get; }
        
        bool IsBlocked { get; }
        
        bool IsComplete { get; }
        
        bool IsValid { get; }
        
        bool ShowRequired { get; set; }

        void CommitToModel();

        void Init();
    }
    
    public interface IBaseFieldViewModel<out TField> : IBaseFieldViewModel where TField : IField
    {
        TField Field { get; }
    }
}
