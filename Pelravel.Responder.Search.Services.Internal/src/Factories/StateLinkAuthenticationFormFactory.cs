/*
 * Builds StateLink authentication forms in two variants: password-only, and token plus operator
 * PIN. Each variant also has a disabled device id field and a disabled interface name field. Both
 * public methods describe the form as a list of field-config creators and pass that list to
 * CreateForm. CreateForm wraps the resulting fields in one hidden, transparent container record,
 * builds them through the field factory, and loads the default values into the new form. The
 * interface name is kept in an instance field between CreateForm and the interface-name config
 * creator.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.Services.Properties;
using static Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl.TextFieldTypeVariant;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public class StateLinkAuthenticationFormFactory : IStateLinkAuthenticationFormFactory
{
    private readonly IFieldContext _fieldContext;
    private readonly IFieldFactory _fieldFactory;
    private readonly IDeviceService _deviceService;
    /// <summary>
    /// CreateForm sets this on every call, and the interface-name config reads it as that field's
    /// default.
    /// </summary>
    private string _interfaceName;

    public StateLinkAuthenticationFormFactory(IFieldContext fieldContext, IFieldFactory fieldFactory,
        IDeviceService deviceService)
    {
        _fieldContext = fieldContext;
        _fieldFactory = fieldFactory;
        _deviceService = deviceService;
    }

    /// <summary>
    /// The field order is password, device id, interface name, and the password field carries the
    /// password label.
    /// </summary>
    public IStateLinkAuthenticationForm CreatePasswordOnlyForm(string interfaceName)
    {
        var spec = new IdentifiableSpec { Name = "StateLinkAuthenticationForm", Label = "StateLink Authentication Form" };
        return CreateForm(spec, interfaceName, () => CreatePasswordFieldConfig(Resources.StateLinkAuthenticationForm_PasswordLabel),
            CreateDeviceIdFieldConfig, CreateInterfaceNameFieldConfig);
    }

    /// <summary>
    /// The password field here is labelled as the operator PIN and comes after the token field.
    /// </summary>
    public IStateLinkAuthenticationForm CreateTokenAndPasswordForm(string interfaceName)
    {
        var spec = new IdentifiableSpec { Name = "StateLinkAuthenticationForm", Label = "StateLink Authentication Form" };
        return CreateForm(spec, interfaceName, CreateTokenFieldConfig,
            () => CreatePasswordFieldConfig(Resources.StateLinkAuthenticationForm_OperatorPinLabel), CreateDeviceIdFieldConfig,
            CreateInterfaceNameFieldConfig);
    }

    /// <summary>
    /// Yields one container record whose children come from the given creators, in the order given.
    /// Because this is an iterator and Select is lazy, no config is built until the returned
    /// sequence is enumerated. Each child config is then built only as ChildFields is enumerated.
    /// </summary>
    private IEnumerable<ICompositeFieldConfig> CreateFormSectionConfig(
        params Func<IFieldConfig>[] fieldConfigCreators)
    {
        yield return new RecordFieldConfig
        {
            Name = "ContainerRecord",
            StaticLabel = "Container",
            StaticMode = FormMode.Hidden,
            GroupingType = GroupingType.Transparent,
            DataBinding = new RecordBinding(),
            ChildFields = fieldConfigCreators.Select(CreateField),
        };
    }

    /// <summary>
    /// Runs the creator and turns the config it returns into a field through the field factory.
    /// </summary>
    private IInternalField CreateField(Func<IFieldConfig> fieldConfigCreator)
    {
        return _fieldFactory.CreateField(fieldConfigCreator());
    }

    /// <summary>
    /// The password and PIN uses share this config; only the label differs, and both use hidden
    /// mode and the Password text variant.
    /// </summary>
    private ITextFieldConfig CreatePasswordFieldConfig(string label)
    {
        return new TextFieldConfig
        {
            Name = "Password",
            StaticLabel = label,
            StaticMode = FormMode.Hidden,
            DataBinding = new SimplePrimitiveBinding { FieldPath = "$.password" },
            FieldType = new TextFieldTypeSpec { Variant = Password },
        };
    }

    /// <summary>
    /// Unlike the other text fields, this one sets no field type spec.
    /// </summary>
    private IFieldConfig CreateTokenFieldConfig()
    {
        return new TextFieldConfig
        {
            Name = "Token",
            StaticLabel = Resources.StateLinkAuthenticationForm_TokenLabel,
            StaticMode = FormMode.Hidden,
            DataBinding = new SimplePrimitiveBinding { FieldPath = "$.token" },
        };
    }

    /// <summary>
    /// The current device id is read when this config is built, and it becomes the field's default
    /// value.
    /// </summary>
    private ITextFieldConfig CreateDeviceIdFieldConfig()
    {
        var deviceId = _deviceService.Device.Id;

        return new TextFieldConfig
        {
            Name = "DeviceId",
            StaticLabel = "DeviceId",
            StaticMode = FormMode.Disabled,
            DataBinding = new SimplePrimitiveBinding { FieldPath = "$.deviceId" },
            FieldType = new TextFieldTypeSpec
            {
                Case = TextFieldTypeCase.Any,
                Category = TextFieldTypeCategory.Text,
                Type = FieldTypeType.String,
                Default = deviceId,
            }
        };
    }

    /// <summary>
    /// The default comes from the stored interface name, so this config must be built after
    /// CreateForm has stored the name for the current form.
    /// </summary>
    private ITextFieldConfig CreateInterfaceNameFieldConfig()
    {
        return new TextFieldConfig
        {
            Name = "InterfaceName",
            StaticLabel = "InterfaceName",
            StaticMode = FormMode.Disabled,
            DataBinding = new SimplePrimitiveBinding { FieldPath = "$.interfaceName" },
            FieldType = new TextFieldTypeSpec
            {
                Case = TextFieldTypeCase.Any,
                Category = TextFieldTypeCategory.Text,
                Type = FieldTypeType.String,
                Default = _interfaceName
            }
        };
    }

    /// <summary>
    /// The steps run in a fixed order. The interface name is stored first, then the container and
    /// fields are built, then the form is created. Its defaults are loaded last.
    /// </summary>
    private StateLinkAuthenticationForm CreateForm(IdentifiableSpec spec,string interfaceName, params Func<IFieldConfig>[] fieldConfigCreators)
    {
        _interfaceName = interfaceName;
        var logger = _fieldContext.LoggerFactory.CreateLogger<StateLinkAuthenticationForm>();
        var structures = CreateFormSectionConfig(fieldConfigCreators);
        var fields = _fieldFactory.CreateFields(structures);
        var form = new StateLinkAuthenticationForm(spec, fields, _fieldContext.ExpressionEvaluator, logger);
        // Loads the defaults set in the field configs, such as the device id and interface name,
        // into the new form.
        form.LoadDefaultValue();

        return form;
    }
}
