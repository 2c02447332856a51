/*
 * Screen model for a photos field. Count reports how many photos the stored value holds, and is 0
 * when the value or its photo list is null.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class PhotosFieldViewModel : BasePrimitiveFieldViewModel<PhotosValue?, IPhotosField>
{
    public PhotosFieldViewModel(IPhotosField primitiveField, ILogger<PhotosFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
        : base(primitiveField, logger, parentViewModel, formViewModelContext)
    {
    }

    public int Count => this.Value?.Photos?.Count ?? 0;

    protected override void OnFieldValueChanged()
    {
        base.OnFieldValueChanged();
        // Count is computed, so its change has to be raised by hand after every field value
        // change.
        RaisePropertyChanged(nameof(this.Count));
    }
}
