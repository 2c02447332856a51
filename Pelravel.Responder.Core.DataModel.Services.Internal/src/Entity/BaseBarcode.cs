/*
 * Holds the person's name and address read from a scanned barcode, and builds single-line name and
 * address strings from those parts. Subclasses supply the barcode type, the master entity and how
 * the display barcode is picked. Lookups against stored data go through the optional converter
 * given to the constructor, so GetEntityData and GetEntitySearchResult return null when there is
 * none. GetDisplayBarcode passes that converter, null or not, to the subclass to decide. FullName
 * and FullAddress are marked JsonIgnore, so they are rebuilt from the stored parts and never
 * written to JSON.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

/// <summary>
/// The converter comes from the primary constructor and is never reassigned, so every lookup on one
/// instance uses the same converter, or none.
/// </summary>
public abstract class BaseBarcode(IEntityBarcodeDataConverter? entityDataConverter) : IBaseBarcode
{
    #region Calculated Properties

    /// <summary>
    /// The full name of the person, combining first, middle and last names.
    /// </summary>
    [JsonIgnore]
    public string FullName => TextUtil.ConcatenateWithSeparator(" ", FirstName, MiddleName, LastName);

    #endregion

    #region Barcode Properties

    /// <summary>
    /// The first name of the person.
    /// </summary>
    [JsonProperty("firstName")]
    public string? FirstName { get; set; }

    /// <summary>
    /// The middle name of the person.
    /// </summary>
    [JsonProperty("middleName")]
    public string? MiddleName { get; set; }

    /// <summary>
    /// The last name of the person.
    /// </summary>
    [JsonProperty("lastName")]
    public string? LastName { get; set; }

    /// <summary>
    /// The suffix of the person's name.
    /// </summary>
    [JsonProperty("suffix")]
    public string? Suffix { get; set; }

    #endregion Barcode Properties

    #region Address Extensions

    /// <summary>
    /// Gets the full address as a single string.
    /// </summary>
    [JsonIgnore]
    public string FullAddress =>
        TextUtil.ConcatenateWithSeparator(", ", AddressStreet, AddressCity, AddressState, AddressZip);

    /// <summary>
    /// The street address of the person.
    /// </summary>
    [JsonProperty("addressStreet")]
    public string? AddressStreet { get; set; }

    /// <summary>
    /// The city of residence of the person.
    /// </summary>
    [JsonProperty("addressCity")]
    public string? AddressCity { get; set; }

    /// <summary>
    /// The state of residence of the person.
    /// </summary>
    [JsonProperty("addressState")]
    public string? AddressState { get; set; }

    /// <summary>
    /// The zip or postal code of the person's address.
    /// </summary>
    [JsonProperty("addressZip")]
    public string? AddressZip { get; set; }

    #endregion

    /// <summary>
    /// ToString is built from this value, so each subclass must return its own type for logs and
    /// display to tell barcodes apart.
    /// </summary>
    public abstract BarcodeType GetBarcodeType();

    /// <summary>
    /// The result is nullable so that a subclass can report that the barcode maps to no master
    /// entity.
    /// </summary>
    public abstract MasterEntity? GetMasterEntity();

    /// <summary>
    /// Gets the Entity Data for the given barcode. If there is no converter instance,
    /// or if the Barcode cannot be converted, this will return null.
    /// </summary>
    /// <returns>
    /// The entity data of the barcode, or null if the barcode can't be converted to entity data.
    /// </returns>
    public IEntityData? GetEntityData() => entityDataConverter?.GetEntityData(this);

    /// <summary>
    /// Gets the Entity Search Result for the given barcode. If there is no converter instance,
    /// or if the Barcode cannot be converted, this will return null.
    /// </summary>
    /// <returns>
    /// The entity search result of the barcode, or null if the barcode can't be converted to an entity search result.
    /// </returns>
    public IEntitySearchResult? GetEntitySearchResult() => entityDataConverter?.GetEntitySearchResult(this);

    /// <summary>
    /// Gets the barcode to display to the cashier after the form is completed.
    /// Will fall back to the barcode itself if it can't find one. In cases where no conversion
    /// is necessary, as well as error conditions, it will return itself (as does this base class).
    /// </summary>
    /// <returns>The barcode to display to the user.</returns>
    public IBaseBarcode GetDisplayBarcode() => GetTypedDisplayBarcode(entityDataConverter);

    /// <summary>
    /// The implementation of the GetDisplayBarcode(), which returns the appropriate type of barcode.
    /// </summary>
    /// <param name="converter">The entity converter instance, which may be null.</param>
    /// <returns>The barcode to display to the user.</returns>
    protected abstract IBaseBarcode GetTypedDisplayBarcode(IEntityBarcodeDataConverter? converter);

    /// <summary>
    /// Gives the enum member's name, for example "VehicleDocument" for a vehicle barcode, not any
    /// of the person's data.
    /// </summary>
    public override string ToString() => GetBarcodeType().ToString();
}
