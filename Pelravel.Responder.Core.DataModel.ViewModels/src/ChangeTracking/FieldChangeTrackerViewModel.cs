/*
 * Records which fields have reported a value change, so a form can ask whether anything has
 * changed. Each field is held once. HasChanges stays true from the first report until Destroy
 * empties the list, and no single field is ever removed.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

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
            // The Contains check means reporting the same field twice still counts it once.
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
