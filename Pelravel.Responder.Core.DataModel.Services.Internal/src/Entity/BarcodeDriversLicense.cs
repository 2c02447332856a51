/*
 * Holds the fields read from a driver's licence barcode as a JSON-serialisable entity. It always
 * reports the driver's licence barcode type and the person master entity, so it becomes a person
 * search result. The JsonProperty names set the serialized keys, which do not always match the
 * property names: IssuingState uses "iin" and HeightInInches uses "height". Dates are nullable
 * DateOnly values, so a missing date stays null. Weight and height are kept as the strings that
 * were read, not as numbers. The display form comes from the converter and falls back to this
 * instance.
 */
using Newtonsoft.Json;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using System;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity
{
    /// <summary>
    /// Implements drivers license specific properties for <see cref="BaseBarcode"/>
    /// </summary>
    public class BarcodeDriversLicense : BaseBarcode, IBarcodeDriversLicense
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeDriversLicense" /> class.
        /// </summary>
        /// <param name="entityDataConverter">An instance of <see cref="IEntityBarcodeDataConverter"/>.</param>
        public BarcodeDriversLicense(IEntityBarcodeDataConverter entityDataConverter) : base(entityDataConverter) { }

        /// <inheritdoc cref="IBarcodeDriversLicense.Gender"/>
        [JsonProperty("gender")]
        public string Gender { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.IssuingState"/>
        [JsonProperty("iin")]
        public string IssuingState { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.BirthDate"/>
        [JsonProperty("birthDate")]
        public DateOnly? BirthDate { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.LicenseNumber"/>
        [JsonProperty("licenseNumber")]
        public string LicenseNumber { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.IssueDate"/>
        [JsonProperty("issueDate")]
        public DateOnly? IssueDate { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.ExpiryDate"/>
        [JsonProperty("expiryDate")]
        public DateOnly? ExpiryDate { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.Classification"/>
        [JsonProperty("classification")]
        public string Classification { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.EyeColor"/>
        [JsonProperty("eyeColor")]
        public string EyeColor { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.HairColor"/>
        [JsonProperty("hairColor")]
        public string HairColor { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.WeightInPounds"/>
        [JsonProperty("weightInPounds")]
        public string WeightInPounds { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.WeightRange"/>
        [JsonProperty("weightRange")]
        public string WeightRange { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.HeightInInches"/>
        [JsonProperty("height")]
        public string HeightInInches { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.Race"/>
        [JsonProperty("race")]
        public string Race { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.DocumentDiscriminator"/>
        [JsonProperty("documentDiscriminator")]
        public string DocumentDiscriminator { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.Restrictions"/>
        [JsonProperty("restrictions")]
        public string Restrictions { get; set; }

        /// <inheritdoc cref="IBarcodeDriversLicense.Endorsements"/>
        [JsonProperty("endorsements")]
        public string Endorsements { get; set; }

        /// <inheritdoc/>
        public override BarcodeType GetBarcodeType()
        {
            // The type is fixed whatever the contents, so callers can branch on it without
            // inspecting any field.
            return BarcodeType.DriverLicense;
        }

        /// <inheritdoc />
        public override MasterEntity? GetMasterEntity() => MasterEntity.Person;

        /// <inheritdoc/>
        protected override IBaseBarcode GetTypedDisplayBarcode(IEntityBarcodeDataConverter converter)
        {
            // A null converter and a null converter result both fall back to this instance, so a
            // display barcode is always returned. The concrete type is passed as the generic
            // argument.
            return converter?.GetDisplayBarcode<BarcodeDriversLicense>(this) ?? this;
        }
    }
}
