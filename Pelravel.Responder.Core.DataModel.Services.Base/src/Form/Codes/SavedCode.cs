/*
 * Holds a selected code as up to four strings, serialized under the JSON names id, code,
 * description and displayValue. A SavedCode can be copied from a Code, read from a JObject, and
 * resolved against a CodeTable by trying each stored field in turn.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
public class SavedCode {
    public SavedCode() { }

    public SavedCode(Code code) {
        PopulateFromCode(code);
    }

    [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Id { get; set; }

    [JsonProperty("code", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Code1 { get; set; }

    [JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; set; }

    [JsonProperty("displayValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? DisplayValue { get; set; }

    [JsonIgnore]
    public bool IsEmpty => Id == null && Code1 == null && Description == null && DisplayValue == null;

    private void PopulateFromCode(Code code) {
        Id = code.Id;
        Code1 = code.Code1;
        Description = code.Description;
        DisplayValue = code.DisplayValue;
    }

    public static SavedCode? FromJson(JObject token) {
        // Builds the serializer from the shared default settings rather than Newtonsoft's global
        // defaults.
        var serializer = JsonSerializer.Create(NewtonsoftSerializerSettings.DefaultSettings());
        return token.ToObject<SavedCode>(serializer);
    }

    /// <summary>
    /// Lookup order is id, code, description, displayValue, and the first non-null hit wins, so an
    /// Id that finds nothing falls through to matching on Code1.
    /// </summary>
    public Code? GetMatchingCode(CodeTable codeTable) {
        return
            codeTable.GetCodeWithCaseInsensitiveFallback("id", Id) ??
            codeTable.GetCodeWithCaseInsensitiveFallback("code", Code1) ??
            codeTable.GetCodeWithCaseInsensitiveFallback("description", Description) ??
            codeTable.GetCodeWithCaseInsensitiveFallback("displayValue", DisplayValue);
    }
}
