/*
 * Enforces the optional maximum photo count from the photos field type spec. An empty field always
 * passes.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class PhotoValidator : BaseFieldTypeValidator<PhotosField>
{
    private readonly IPhotosFieldTypeSpec _typeSpec;

    public PhotoValidator(
        ICultureService cultureService,
        IPhotosFieldTypeSpec typeSpec
    )
        : base(cultureService)
    {
        _typeSpec = typeSpec;
    }

    protected override bool IsValidForType(
        PhotosField field,
        IFormUpdateContext context,
        out IDynamicLabel errorMessage
    )
    {
        var value = field.Value;

        errorMessage = null;
        // A field with no value passes. Requiredness is not checked here.
        if (value == null)
        {
            return true;
        }

        // Only a count above the maximum fails. With MaxCount 3, four photos fail and three pass.
        // Without a MaxCount, any count passes.
        if (_typeSpec.MaxCount is { } max && value.Value.Photos.Count > max)
        {
            errorMessage = new LocaleAwareResource(
                CultureService,
                () => string.Format(Resources.DataModel_InvalidPhoto_MaxCount, max)
            );
            return false;
        }

        return true;
    }
}
