/*
 * Builds the state link login form in one of two layouts: password only, or token followed by an
 * operator PIN. Both public methods pass a list of field-config creators to CreateForm. CreateForm
 * stores the interface name, wraps the fields in one non-collapsible container record, has the
 * field factory build them, and loads defaults into the new form. Two hidden fields always follow
 * the visible ones and carry the device id and the interface name. The interface name reaches its
 * field only through _interfaceName, so it must be assigned before any creator runs.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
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
using Pelravel.Responder.Infrastructure.Util;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public class StateLinkAuthenticationFormFactory : IStateLinkAuthenticationFormFactory
{
    private readonly IFieldContext _fieldContext;
    private readonly IFieldFactory _fieldFactory;
    private readonly IDeviceService _deviceService;
    /// <summary>
    /// Assigned by CreateForm on every call and read by CreateInterfaceNameFieldConfig, so it holds
    /// the name from the most recent form request.
    /// </summary>
    private string _interfaceName;

    public StateLinkAuthenticationFormFactory(
        IFieldContext fieldContext,
        IFieldFactory fieldFactory,
        IDeviceService deviceService)
    {
        _fieldContext = fieldContext;
        _fieldFactory = fieldFactory;
        _deviceService = deviceService;
    }

    /// <summary>
    /// Produces one visible password field, labelled from resources, followed by the hidden device
    /// id and interface name fields.
    /// </summary>
    public IStateLinkAuthenticationForm CreatePasswordOnlyForm(string interfaceName)
    {
        var spec = new IdentifiableSpec
        {
            Name = "StateLinkAuthenticationForm",
            Label = "StateLink Authentication Form"
        };

        return CreateForm(spec, interfaceName,
            () => CreatePasswordFieldConfig(Pelravel.Responder.App.Services.Search.Properties.Resources.StateLinkAuthenticationForm_PasswordLabel),
            CreateDeviceIdFieldConfig,
            CreateInterfaceNameFieldConfig);
    }

    /// <summary>
    /// The PIN reuses the password config, so it still binds to $.password with the masked variant;
    /// only its label differs from the password-only form.
    /// </summary>
    public IStateLinkAuthenticationForm CreateTokenAndPasswordForm(string interfaceName)
    {
        var spec = new IdentifiableSpec
        {
            Name = "StateLinkAuthenticationForm",
            Label = "StateLink Authentication Form"
        };

        return CreateForm(spec, interfaceName,
            CreateTokenFieldConfig,
            () => CreatePasswordFieldConfig(Pelravel.Responder.App.Services.Search.Properties.Resources.StateLinkAuthenticationForm_OperatorPinLabel),
            CreateDeviceIdFieldConfig,
            CreateInterfaceNameFieldConfig);
    }

    /// <summary>
    /// Iterator yielding a single container record, so nothing here runs until the caller
    /// enumerates it. The Select is deferred as well, so each creator runs only when ChildFields is
    /// enumerated, which happens after CreateForm has set _interfaceName.
    /// </summary>
    private IEnumerable<ICompositeFieldConfig> CreateFormSectionConfig(params Func<IFieldConfig>[] fieldConfigCreators)
    {
        var formRecordFieldConfig = new RecordFieldConfig
        {
            Name = "ContainerRecord",
            StaticLabel = "Container",
            StaticMode = FormMode.Optional,
            GroupingType = GroupingType.Inline,
            DataBinding = new RecordBinding(),
            ChildFields = fieldConfigCreators.Select(CreateField)
        };

        yield return formRecordFieldConfig;
    }

    private IInternalField CreateField(Func<IFieldConfig> fieldConfigCreator)
    {
        return _fieldFactory.CreateField(fieldConfigCreator.Invoke());
    }

    /// <summary>
    /// The label is a parameter so the same masked config serves as either the password or the
    /// operator PIN.
    /// </summary>
    private ITextFieldConfig CreatePasswordFieldConfig(string label) => new TextFieldConfig
    {
        Name = "Password",
        StaticLabel = label,
        StaticMode = FormMode.Optional,
        DataBinding = new SimplePrimitiveBinding { FieldPath = "$.password" },
        FieldType = new TextFieldTypeSpec
        {
            Variant = TextFieldTypeVariant.Credential,
        },
    };

    /// <summary>
    /// Plain text with no FieldType, bound to $.token.
    /// </summary>
    private IFieldConfig CreateTokenFieldConfig() => new TextFieldConfig
    {
        Name = "Token",
        StaticLabel = Pelravel.Responder.App.Services.Search.Properties.Resources.StateLinkAuthenticationForm_TokenLabel,
        StaticMode = FormMode.Optional,
        DataBinding = new SimplePrimitiveBinding { FieldPath = "$.token" },
    };

    /// <summary>
    /// The default is read from the device service each time this config is built, so the form gets
    /// the current device id.
    /// </summary>
    private ITextFieldConfig CreateDeviceIdFieldConfig() => new TextFieldConfig
    {
        Name = "DeviceId",
        StaticLabel = "DeviceId",
        StaticMode = FormMode.Hidden,
        DataBinding = new SimplePrimitiveBinding { FieldPath = "$.deviceId" },
        FieldType = new TextFieldTypeSpec
        {
            Case = TextFieldTypeCase.Mixed,
            Category = TextFieldTypeCategory.Generic,
            Type = FieldTypeType.Text,
            Default = _deviceService.DeviceInfo.Id,
        },
    };

    /// <summary>
    /// The default comes from _interfaceName, so it shows whatever CreateForm stored last.
    /// </summary>
    private ITextFieldConfig CreateInterfaceNameFieldConfig() => new TextFieldConfig
    {
        Name = "InterfaceName",
        StaticLabel = "InterfaceName",
        StaticMode = FormMode.Hidden,
        DataBinding = new SimplePrimitiveBinding { FieldPath = "$.interfaceName" },
        FieldType = new TextFieldTypeSpec
        {
            Case = TextFieldTypeCase.Mixed,
            Category = TextFieldTypeCategory.Generic,
            Type = FieldTypeType.Text,
            Default = _interfaceName,
        },
    };

    private StateLinkAuthenticationForm CreateForm(
        IdentifiableSpec spec,
        string interfaceName,
        params Func<IFieldConfig>[] fieldConfigCreators)
    {
        // Must come before the configs are built, because the interface-name creator reads this
        // field.
        _interfaceName = interfaceName;
        var logger = _fieldContext.LoggerFactory.CreateLogger<StateLinkAuthenticationForm>();

        var fieldConfigs = CreateFormSectionConfig(fieldConfigCreators);
        var fields = _fieldFactory.CreateFields(fieldConfigs);

        var form = new StateLinkAuthenticationForm(spec, fields, _fieldContext.ExpressionEvaluator, logger);
        // Run before returning so the hidden device id and interface name defaults are loaded
        // without further calls by the caller.
        form.LoadDefaultValue();

        return form;
    }
}
