/*
 * Immutable description of one search: target region, entity data, master entity, result callback,
 * action label and barcode flag. The constructor is private, so instances come only from the two
 * factory methods. The flags are derived from the inputs: IsEntitySearch is true when a master
 * entity is present, and IsUseEntitySearch is true when a callback is supplied.
 */
#region

using System;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

#endregion

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

public class SearchContext : ViewModelBase
{
    private readonly Action<IEntityData> _callback;

    private SearchContext(string regionName = null, IEntityData entityData = null, MasterEntity? masterEntity = null, Action<IEntityData> callback = null, string actionLabel = null, bool isBarcode = false)
    {
        _callback = callback;

        RegionName = regionName;
        EntityData = entityData;
        CurrentEntity = masterEntity;

        IsEntitySearch = CurrentEntity.HasValue;
        IsUseEntitySearch = callback != null;
        IsBarcodeSearch = isBarcode;

        ActionLabel = actionLabel;
    }

    public string RegionName { get; }
    public IEntityData EntityData { get; }
    public MasterEntity? CurrentEntity { get; }

    public bool IsEntitySearch { get; }
    public bool IsUseEntitySearch { get; }
    public bool IsBarcodeSearch { get; }

    public string ActionLabel { get; }

    /// <summary>
    /// Only meaningful when IsUseEntitySearch is true; contexts made by WithoutEntitySearch have a
    /// null callback.
    /// </summary>
    public void UseSearchResult(IEntitySource entitySource) => _callback.Invoke(entitySource.GetEntityData());

    public static SearchContext WithoutEntitySearch(string regionName) => new(regionName);

    /// <summary>
    /// Null entity data gives no master entity and no barcode flag, so IsEntitySearch ends up false
    /// even though this factory was used.
    /// </summary>
    public static SearchContext WithEntitySearch(string regionName, IEntityData entityData, Action<IEntityData> callBack, string actionLabel = null) => new(regionName, entityData, entityData?.MasterEntity, callBack, actionLabel, entityData?.IsFromBarcode ?? false);
}
