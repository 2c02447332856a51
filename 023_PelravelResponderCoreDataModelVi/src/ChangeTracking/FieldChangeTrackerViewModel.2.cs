using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking
{
    public interface IFieldChangeTrackerViewModel : IDestructible
    {
        bool HasChanges { get; }
        void NotifyFieldValueChanged(IBaseFieldViewModel field);
    }
    
    public class FieldChangeTrackerViewModel : IFieldChangeTrackerViewModel
    {
        private readonly List<IBaseFieldViewModel> _changedFields;
        
        public FieldChangeTrackerViewModel()
        {
            _changedFields = new List<IBaseFieldViewModel>();
        }

        public bool HasChanges => _changedFields.Any();
        public void NotifyFieldValueChanged(IBaseFieldViewModel field)
        {
            if (!_changedFields.Contains(field))
            {
                _changedFields.Add(field);
            }
        }

        public void Destroy()
        {
            _changedFields.Clear();
        }
    }
}
