/*
 * A photos field view model that exposes the number of photos in its value.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class PhotosFieldViewModel : BasePrimitiveFieldViewModel<PhotosValue?, IPhotosField>
    {
        public PhotosFieldViewModel(IPhotosField primitiveField, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) : base(primitiveField, parentViewModel, formViewModelContext)
        {
        }

        /// <summary>
        /// Zero when the value is null or its Photos list is null.
        /// </summary>
        public int Count => Value?.Photos?.Count ?? 0;

        protected override void OnFieldValueChanged()
        {
            base.OnFieldValueChanged();

            // Count is computed, so its change has to be announced here whenever the value
            // changes.
            RaisePropertyChanged(nameof(Count));
        }
    }
}
