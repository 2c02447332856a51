/*
 * Wraps a parsed barcode as a non-RMS entity search result with a fresh random id, no alerts and
 * the barcode's entity data.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class BarcodeEntitySearchResult : IEntitySearchResult
{
    public BarcodeEntitySearchResult(IBaseBarcode barcode)
    {
        Id = Guid.NewGuid().ToString();
        // The null-forgiving operator only silences the compiler; if GetMasterEntity returns null,
        // .Value throws InvalidOperationException.
        MasterEntity = barcode.GetMasterEntity()!.Value;
        Alerts = new List<IEntityAlert>();
        Data = barcode.GetEntityData()?.Data;
        IsRmsResult = false;
    }

    public string Id { get; }

    public Pelravel.Responder.Core.Configuration.Models.Shared.MasterEntity MasterEntity { get; }

    public IReadOnlyList<IEntityAlert> Alerts { get; }

    public object Data { get; }
    public bool IsRmsResult { get; }
}
