/*
 * The camera tags form: one text field a tag that the camera's configuration names, each bound to
 * the tag's name, so the form's JSON holds the tags that were filled in.
 */
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Camera.Services.Tagging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services.Tagging;

public class CameraTagsForm(
    IIdentifiableSpec identifier,
    IReadOnlyCollection<IInternalField> children,
    IExpressionEvaluator expressionEvaluator,
    ILogger<CameraTagsForm> logger)
    : BaseEditableForm<IInternalField, IField>(identifier, children, expressionEvaluator, logger), ICameraTagsForm
{
    public IEnumerable<CameraTag> GetTags()
    {
        return ConvertToJson()
            .Children<JProperty>()
            .Select(property => new CameraTag(property.Name, property.Value.ToString()))
            .Where(tag => !string.IsNullOrEmpty(tag.Value));
    }
}
