/*
 * Defines the field names and shared bindings for the manual address input form, so the code that
 * builds the form and the code that reads it use the same JSON paths.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public static class AddressFieldManualInputFormBindings
{
    public const string LocationNameFieldName = "LocationName";
    public const string StreetFieldName = "StreetFullText";
    public const string CityFieldName = "City";
    public const string StateFieldName = "State";
    public const string ZipFieldName = "Zip";
    
    public const string AreaFieldName = "CadAreaKey";
    public const string SectorFieldName = "CadSectorKey";
    public const string BeatFieldName = "CadBeatKey";
    
    /// <summary>
    /// Roots each path at the top of the document: "City" becomes "$.City".
    /// </summary>
    private static string ToFieldPath(string fieldName) => "$." + fieldName;
    
    /// <summary>
    /// Plain text fields bind their value directly at the path.
    /// </summary>
    public static readonly SimplePrimitiveBinding LocationNameBinding = new() { FieldPath = ToFieldPath(LocationNameFieldName) };
    public static readonly SimplePrimitiveBinding StreetBinding = new() { FieldPath = ToFieldPath(StreetFieldName) };
    public static readonly SimplePrimitiveBinding CityBinding = new() { FieldPath = ToFieldPath(CityFieldName) };
    public static readonly SimplePrimitiveBinding StateBinding = new() { FieldPath = ToFieldPath(StateFieldName) };
    public static readonly SimplePrimitiveBinding ZipBinding = new() { FieldPath = ToFieldPath(ZipFieldName) };
    
    /// <summary>
    /// Coverage area, sector and beat are choice fields. The selected option is matched through its
    /// "id" code binding and stored at the CadAreaKey, CadSectorKey and CadBeatKey paths.
    /// </summary>
    public static readonly ChoicePrimitiveBinding CoverageAreaBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(AreaFieldName) };
    public static readonly ChoicePrimitiveBinding SectorBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(SectorFieldName) };
    public static readonly ChoicePrimitiveBinding BeatBinding = new() { CodeBinding = "id", FieldPath = ToFieldPath(BeatFieldName) };
}
