/*
 * Builds manual-entry forms for an address field. The address form holds five text fields in a
 * fixed order, location name, street, city and state, then zip, followed by any CAD jurisdiction
 * fields the address field supplies. The jurisdiction form holds only those extra fields. Both
 * kinds are created with the shared field context's expression evaluator and a logger from its
 * logger factory, and default values are loaded into each form before it is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class AddressFieldManualInputFormFactory : IAddressFieldManualInputFormFactory
{
    /// <summary>
    /// Supplies the logger factory, the expression evaluator and the field factory used for every
    /// form and child field.
    /// </summary>
    private readonly IFieldContext _fieldContext;
    
    public AddressFieldManualInputFormFactory(IFieldContext fieldContext)
    {
        _fieldContext = fieldContext;
    }
    
    public IAddressFieldManualInputForm Create(IAddressField field)
    {
        var logger = _fieldContext.LoggerFactory.CreateLogger<AddressFieldManualInputForm>();
        var identifier = new IdentifiableSpec { Name = "ManualAddressInput", Label = "Manual Address Input" };
        // ToList is needed because CreateFields is lazy, and enumerating it again would create new
        // field instances each time.
        IReadOnlyCollection<IInternalField> children = CreateFields(field).ToList();
        var form = new AddressFieldManualInputForm(identifier, children, _fieldContext.ExpressionEvaluator, logger);
        // Defaults are loaded before the form is returned, so its children never start unloaded.
        form.LoadDefaultValue();
        return form;
    }

    public IAddressFieldManualInputForm CreateJurisdictionForm(IAddressField field)
    {
        var logger = _fieldContext.LoggerFactory.CreateLogger<AddressFieldManualInputForm>();
        var identifier = new IdentifiableSpec { Name = "ManualJurisdictionInput", Label = "Manual Jurisdiction Input" };
        // This form has no children at all when the field is not an IInternalAddressField.
        IReadOnlyCollection<IInternalField> children = GetExtraFields(field);
        var form = new AddressFieldManualInputForm(identifier, children, _fieldContext.ExpressionEvaluator, logger);
        form.LoadDefaultValue();
        return form;
    }
    
    private IEnumerable<IInternalField> CreateFields(IAddressField field)
    {
        // The order here sets the child order: the five fixed text fields first, then the
        // jurisdiction fields.
        return CreateManualAddressInputFields()
            .Select(_fieldContext.FieldFactory.CreateField)
            .Concat(GetExtraFields(field));
    }

    private static List<IInternalField> GetExtraFields(IAddressField field)
    {
        // Only the internal interface exposes the jurisdiction fields, so any other IAddressField
        // gets an empty list.
        if (field is IInternalAddressField internalField)
        {
            return internalField.GetCadJurisdictionManualFields().ToNonNullList();
        }

        return new List<IInternalField>();
    }

    /// <summary>
    /// An iterator, so each enumeration yields fresh config objects.
    /// </summary>
    private IEnumerable<IFieldConfig> CreateManualAddressInputFields()
    {
        yield return CreateLocationNameFieldConfig();
        yield return CreateStreetFieldConfig();
        yield return CreateCityFieldConfig();
        yield return CreateStateFieldConfig();
        yield return CreateZipFieldConfig();
    }

    /// <summary>
    /// The Name values of these five configs equal the JSON keys that ToAddressValue reads back.
    /// </summary>
    private IFieldConfig CreateLocationNameFieldConfig() =>
        new TextFieldConfig
        {
            Name = "LocationName",
            StaticLabel = Resources.DataModel_LocationName,
            DataBinding = AddressFieldManualInputFormBindings.LocationNameBinding,
        };

    private IFieldConfig CreateStreetFieldConfig() =>
        new TextFieldConfig
        {
            Name = "StreetFullText",
            StaticLabel = Resources.DataModel_Street,
            DataBinding = AddressFieldManualInputFormBindings.StreetBinding,
        };

    private IFieldConfig CreateCityFieldConfig() =>
        new TextFieldConfig
        {
            Name = "City",
            StaticLabel = Resources.DataModel_City,
            DataBinding = AddressFieldManualInputFormBindings.CityBinding,
        };

    private IFieldConfig CreateStateFieldConfig() =>
        new TextFieldConfig
        {
            Name = "State",
            StaticLabel = Resources.DataModel_State,
            DataBinding = AddressFieldManualInputFormBindings.StateBinding,
        };

    private IFieldConfig CreateZipFieldConfig() =>
        new TextFieldConfig
        {
            Name = "Zip",
            StaticLabel = Resources.DataModel_Zip,
            DataBinding = AddressFieldManualInputFormBindings.ZipBinding,
        };    
}
