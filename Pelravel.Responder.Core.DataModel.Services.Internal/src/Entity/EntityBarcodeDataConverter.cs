/*
 * Turns a parsed barcode into entity JSON, or into a display copy, using the field list the spec
 * configures for that barcode type. Both paths first serialize the barcode to a JObject.
 * GetEntityData copies text, date and choice values from barcode paths to entity paths, resolving
 * choice values to code ids through a code table. GetDisplayBarcode rewrites choice values in
 * place with code display text and deserializes the result back to the same type. Errors are
 * caught and logged per field, so one bad field does not stop the rest.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class EntityBarcodeDataConverter : IEntityBarcodeDataConverter
{
  /// <summary>
  /// For these barcode properties, the display text comes from the code's primary display value
  /// keyed "id" rather than from DisplayString. Keys are compared with the field's barcode binding
  /// property.
  /// </summary>
  private static readonly Dictionary<string, string> s_displayLookupOverrides = new()
  {
    { "issuingState", "id" },
    { "iin", "id" },
  };

  private readonly ICodeTableService _codeTableService;
  private readonly ILogger<EntityBarcodeDataConverter> _logger;
  private readonly IJsonPathUtils _jsonPathUtils;
  private readonly ISpecService _specService;

  public EntityBarcodeDataConverter(
    ILogger<EntityBarcodeDataConverter> logger,
    ISpecService specService,
    ICodeTableService codeTableService,
    IJsonPathUtils jsonPathUtils
  )
  {
    _logger = logger;
    _specService = specService;
    _codeTableService = codeTableService;
    _jsonPathUtils = jsonPathUtils;
  }

  /// <summary>
  /// Returns null when the barcode has no master entity, or when a step outside per-field handling
  /// throws, such as a spec lookup for the barcode type. Only spec entities whose MasterEntity
  /// matches contribute fields.
  /// </summary>
  public IEntityData GetEntityData(BaseBarcode barcodeData)
  {
    try
    {
      var entityObj = new JObject();
      var barcodeObj = JObject.FromObject(barcodeData);

      if (barcodeData.GetMasterEntity() is { } masterEntity)
      {
        var barcodeType = barcodeData.GetBarcodeType();

        _specService
          .AvailableSpec
          .Barcodes[barcodeType]
          .Entities
          .Where(e => e.MasterEntity == masterEntity)
          .SelectMany(e => e.Fields)
          .ForEach(f => { ProcessField(f, barcodeObj, entityObj); });

        return new EntityData(string.Empty, masterEntity, false, entityObj, true);
      }
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error converting barcode to entity data");
    }

    return null;
  }

  public IEntitySearchResult GetEntitySearchResult(BaseBarcode barcodeData)
  {
    return new BarcodeEntitySearchResult(barcodeData);
  }

  /// <summary>
  /// Unlike GetEntityData, this applies the fields of every entity for the barcode type, and
  /// exceptions from the spec lookup are not caught here.
  /// </summary>
  public T GetDisplayBarcode<T>(T barcodeData) where T : BaseBarcode
  {
    var barcodeObj = JObject.FromObject(barcodeData);

    var barcodeType = barcodeData.GetBarcodeType();

    _specService
      .AvailableSpec
      .Barcodes[barcodeType]
      .Entities
      .SelectMany(x => x.Fields)
      .ForEach(x => { ProcessFieldForDisplay(x, barcodeObj); });

    // Returns a new T built from the edited JObject, so the instance passed in is left unchanged.
    return barcodeObj.ToObject<T>();
  }

  private void ProcessField(IBarcodeField field, JToken barcodeObj, JToken entityObj)
  {
    try
    {
      // Field types other than these three are ignored.
      switch (field)
      {
        case TextBarcodeField textField:
          ProcessTextField(textField, barcodeObj, entityObj);
          break;
        case DateBarcodeField dateField:
          ProcessDateField(dateField, barcodeObj, entityObj);
          break;
        case ChoiceBarcodeField choiceField:
          ProcessChoiceField(choiceField, barcodeObj, entityObj);
          break;
      }
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error converting barcode field");
    }
  }

  private void ProcessFieldForDisplay(IBarcodeField field, JToken barcodeObj)
  {
    try
    {
      switch (field)
      {
        // Text and date values are left as serialized; only choice fields are rewritten.
        case TextBarcodeField:
        case DateBarcodeField:
          break;
        case ChoiceBarcodeField choiceField:
          ProcessChoiceFieldForDisplay(choiceField, barcodeObj);
          break;
      }
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error converting barcode field");
    }
  }

  private void ProcessChoiceFieldForDisplay(ChoiceBarcodeField field, JToken barcodeObj)
  {
    var val = _jsonPathUtils.LoadString(barcodeObj, field.BarcodeBinding.Property);

    if (val == null)
    {
      // The field was not provided or is not supported.
      return;
    }

    var codeTableName = field.CodeTable;
    var codeMatchKey = field.BarcodeBinding.CodeBinding;

    // The result is null when the code table is missing (through the null-conditional) or when no
    // code matches val under codeMatchKey.
    var code = _codeTableService
      .GetCodeTable(codeTableName)
      ?.GetCodeWithLoadingFallbacks(codeMatchKey, val);

    if (code == null)
    {
      // There was no matching code found. Leave the value as is.
      return;
    }

    // For example, a field bound to "iin" with a matched code is shown as
    // code.GetPrimaryDisplayValue("id"), while any other property uses code.DisplayString().
    val = s_displayLookupOverrides.TryGetValue(field.BarcodeBinding.Property, out var displayLookupKey)
      ? code.GetPrimaryDisplayValue(displayLookupKey)
      : code.DisplayString();

    if (string.IsNullOrWhiteSpace(val))
    {
      // There was a matching code, but no display, code, or id to use for display.
      return;
    }

    _jsonPathUtils.SaveString(barcodeObj, field.BarcodeBinding.Property, val);
  }

  private void ProcessTextField(TextBarcodeField field, JToken barcodeObj, JToken entityObj)
  {
    // Text is copied only when present, so a missing barcode value writes nothing to the entity.
    var val = _jsonPathUtils.LoadString(barcodeObj, field.BarcodeBinding.Property);

    if (val != null)
    {
      _jsonPathUtils.SaveString(entityObj, field.EntityBinding.JsonPath, val);
    }
  }

  private void ProcessDateField(DateBarcodeField field, JToken barcodeObj, JToken entityObj)
  {
    // Dates go through the date load and save helpers rather than being handled as strings.
    var val = _jsonPathUtils.LoadDate(barcodeObj, field.BarcodeBinding.Property);

    if (val != null)
    {
      _jsonPathUtils.SaveDate(entityObj, field.EntityBinding.JsonPath, val);
    }
  }

  private void ProcessChoiceField(ChoiceBarcodeField field, JToken barcodeObj, JToken entityObj)
  {
    var val = _jsonPathUtils.LoadString(barcodeObj, field.BarcodeBinding.Property);

    if (val == null)
    {
      // The field was not provided or is not supported.
      return;
    }

    var codeTableName = field.CodeTable;
    var codeMatchKey = field.BarcodeBinding.CodeBinding;

    var code = _codeTableService
      .GetCodeTable(codeTableName)
      ?.GetCodeWithLoadingFallbacks(codeMatchKey, val);

    // If no table or code matched, null is passed as the id to save.
    _jsonPathUtils.SaveString(entityObj, field.EntityBinding.JsonPath, code?.Id);
  }
}
