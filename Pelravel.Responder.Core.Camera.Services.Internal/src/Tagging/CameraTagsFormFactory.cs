/*
 * Builds the camera tags form from the camera's configuration: one optional text field a
 * configured tag, in the configured order. The tag that holds the incident report number is
 * filled from the current CAD incident while it is empty.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Core.Camera.Services.Tagging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Cad;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services.Tagging;

public class CameraTagsFormFactory(IFieldContext _fieldContext, ICadAvailabilityService _cadAvailabilityService) : ICameraTagsFormFactory
{
    public ICameraTagsForm CreateForm(Generated.SyriRioG3.Configuration configuration)
    {
        var identifier = new IdentifiableSpec { Name = "CameraTags", Label = "Camera Tags" };
        var configs = (configuration.EventTags ?? []).Select(CreateFieldConfig);
        var children = _fieldContext.FieldFactory.CreateFields(configs);
        var form = new CameraTagsForm(identifier, children, _fieldContext.ExpressionEvaluator, _fieldContext.LoggerFactory.CreateLogger<CameraTagsForm>());
        form.LoadDefaultValue();
        return form;
    }

    private IFieldConfig CreateFieldConfig(EventTagConfiguration tag) => new TextFieldConfig
    {
        Name = tag.Field,
        StaticLabel = tag.Label ?? tag.Field,
        StaticMode = FormMode.Optional,
        DataBinding = new SimplePrimitiveBinding { FieldPath = "$." + tag.Field },
        CalculatedValueBehaviour = tag.IsReportNumber ? new IncidentReportNumberCalculationBehaviour(_cadAvailabilityService) : null!,
    };
}
