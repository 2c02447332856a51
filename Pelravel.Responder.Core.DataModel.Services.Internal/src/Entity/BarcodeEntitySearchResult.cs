/*
 * Wraps a scanned barcode as an entity search result, so it can appear beside other search
 * results. All values are fixed at construction. This result has no alerts, no associated records
 * and is not marked as an RMS result.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity
{
    /// <inheritdoc cref="IEntitySearchResult" />
    public class BarcodeEntitySearchResult : IEntitySearchResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeEntitySearchResult"/> class.
        /// </summary>
        public BarcodeEntitySearchResult(IBaseBarcode barcode)
        {
            // Every instance gets a new random id, so two results built from the same barcode have
            // different ids.
            Id = Guid.NewGuid().ToString();
            // Value on the nullable master entity throws InvalidOperationException when the
            // barcode reports none. A driver's licence reports Person, so it always passes.
            MasterEntity = barcode.GetMasterEntity().Value;
            // An empty list rather than null, so callers can enumerate the alerts without a null
            // check.
            Alerts = new List<IEntityAlert>();
            // Data is null when the barcode returns no entity data.
            Data = barcode.GetEntityData()?.Data;
            // Always false for barcode results, and AssociatedRecordsDtos is always null.
            IsRmsResult = false;
        }

        /// <inheritdoc />
        public string Id { get; }

        /// <inheritdoc />
        public MasterEntity MasterEntity { get; }

        /// <inheritdoc />
        public IReadOnlyList<IEntityAlert> Alerts { get; }

        /// <inheritdoc />
        public ICollection<AssociatedRecord> AssociatedRecordsDtos => null;

        /// <inheritdoc />
        public object Data { get; }

        /// <inheritdoc />
        public bool IsRmsResult { get; }
    }
}
