/*
 * Describes the context a search view is shown in: the owning wizard region, the entity being
 * searched, and whether the result can be used, edited or shown as a dialog. Instances are made
 * only through two factory methods: one for searches with no entity and one for entity searches.
 * Most values are fixed at creation with init; only CanUseEntityData can be changed later.
 * UseSearchResult turns a chosen entity into data and passes it to the stored callback.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

/// <summary>
///     Information on search presented in a specific ui instance (ie. static view/dialog)
///     Can be used to display information relevant to the context, such as the Entity that was retrieved
/// </summary>
public class SearchInfo : BaseViewModel
{
    /// <summary>
    ///     Constructor for a <see cref="SearchInfo" />
    /// </summary>
    private SearchInfo() { }

    /// <summary>
    /// Name of the Wizard region that owns this search
    /// </summary>
    public string RegionName { get; init; }

    /// <summary>
    ///     Data used to generate the query to a remote system, if we're currently searching a remote system
    ///     Should be null for ProQA searches.
    /// </summary>
    public IEntityData EntityData { get; init; }

    /// <summary>
    ///     The entity we're currently searching for, if doing an entity search.
    /// </summary>
    public MasterEntity? CurrentEntity { get; init; }

    /// <summary>
    ///     Indicates this search can use the entity results
    /// </summary>
    public bool IsEntitySearch { get; init; }

    /// <summary>
    ///     Indicates the search context includes a prompt allowing the entity search result to be used
    /// </summary>
    public bool IsUseEntitySearch { get; init; }
    
    /// <summary>
    /// True if we're searching using barcode data
    /// </summary>
    public bool IsBarcodeSearch { get; init; }

    /// <summary>
    ///     Incident the search is being done within
    /// </summary>
    public ICadIncidentKey AssociatedIncidentKey { get; init; }

    /// <summary>
    ///     Indicates the search will appear within a dialog
    /// </summary>
    public bool IsDialog { get; init; }

    /// <summary>
    ///     Allow the ui to edit the current search input
    /// </summary>
    public bool CanEditSearchInput { get; init; }
        
    /// <summary>
    /// Allow the ui to activate/run "use entity data" action
    /// </summary>
    public bool CanUseEntityData { get; set; }

    /// <summary>
    ///     Label for the "use entity data" action
    /// </summary>
    public string ActionLabel { get; init; }

    /// <summary>
    ///     Fired when "Use Entity Data" action is performed
    /// </summary>
    public Action<IEntityData> Callback { get; init; }

    /// <summary>
    /// Utility function for invoking the <see cref="Callback"/> method with the data of the given entity source.
    /// </summary>
    public void UseSearchResult(IEntitySource entitySource)
    {
        // Requires Callback to be set. WithEntitySearch sets it only when given one, and
        // IsUseEntitySearch reports whether it was. With no callback, the call below throws.
        IEntityData entityData = entitySource.GetEntityData();
        Callback(entityData);
    }

    /// <summary>
    ///     Factory method for a <see cref="SearchInfo" /> which has no way to perform an entity search
    /// </summary>
    public static SearchInfo WithoutEntitySearch(string regionName, bool isDialog = false, bool canUseEntityData = true, bool canEditSearchInput = true)
    {
        // Leaves EntityData, CurrentEntity, Callback and ActionLabel null and IsEntitySearch
        // false, so nothing in this context can use an entity result. IsDialog is false unless
        // asked for.
        return new SearchInfo
        {
            RegionName = regionName,
            IsDialog = isDialog,
            CanUseEntityData = canUseEntityData,
            CanEditSearchInput = canEditSearchInput
        };
    }

    /// <summary>
    ///     Factory method for a <see cref="SearchInfo" /> which can perform an entity search.
    /// </summary>
    public static SearchInfo WithEntitySearch(string regionName, IEntityData entityData, Action<IEntityData> callBack,
        bool isSimpleEntityQuery = false, ICadIncidentKey associatedIncidentKey = null, string actionLabel = null)
    {
        // A null entityData gives a null CurrentEntity and IsBarcodeSearch false.
        // CanEditSearchInput is the inverse of isSimpleEntityQuery: passing true gives a context
        // whose input cannot be edited. IsDialog and CanUseEntityData are always true here, and
        // IsUseEntitySearch follows whether a callback was passed.
        return new SearchInfo
        {
            RegionName = regionName,
            EntityData = entityData,
            CurrentEntity = entityData?.MasterEntity,
            IsBarcodeSearch = entityData?.IsFromBarcode ?? false,
            ActionLabel = actionLabel,
            Callback = callBack,
            IsUseEntitySearch = callBack != null,
            IsEntitySearch = true,
            CanUseEntityData = true,
            CanEditSearchInput = !isSimpleEntityQuery,
            AssociatedIncidentKey = associatedIncidentKey,
            IsDialog = true,
        };
    }
}
