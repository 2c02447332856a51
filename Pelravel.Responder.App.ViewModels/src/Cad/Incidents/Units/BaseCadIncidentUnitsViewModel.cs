/*
 * Mirrors an incident's units into wrapper view models and shows them in one view sorted by call
 * sign. Subclasses choose which units are shown through GetUnitCollection. Once the incident is
 * set, the class subscribes to its Units change event and rebuilds the wrapper set through the
 * dispatch service on every change. Destroy removes that subscription and tears down the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;

public abstract class BaseCadIncidentUnitsViewModel : CadIncidentItemsBaseChild<CadIncidentUnitViewModel>
{
    private readonly ObservableModelWrapperCollection<ICadIncidentUnit, CadIncidentUnitViewModel> _units;
    
    protected BaseCadIncidentUnitsViewModel(ILogger<BaseCadIncidentUnitsViewModel> logger, IUiContext context) 
        : base(logger, context, Properties.Resources.Cad_UnitPlural)
    {
        // Wrappers are keyed by the unit's Key, and the factory builds one
        // CadIncidentUnitViewModel per unit model.
        _units = new ObservableModelWrapperCollection<ICadIncidentUnit, CadIncidentUnitViewModel>(
            x => x.Key,
            y => new CadIncidentUnitViewModel(y));

        UnitsView = context.CollectionViewManager.GetDefaultView(_units);
        // With live sorting on, a unit whose call sign changes moves to its new place without a
        // manual refresh.
        UnitsView.IsLiveSorting = true;
        UnitsView.SortDescriptions.Add(new SortDescription("CallSign", SortDirection.Ascending));
    }
    
    public ICollectionView UnitsView { get; }
    
    protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
    {
        base.OnCadIncidentInitialized(cadIncident);

        cadIncident.Units.CollectionChanged += UnitsOnCollectionChanged;
        // The handler is attached before the first refresh, so the list is filled at once and
        // later changes are picked up.
        RefreshUnits(cadIncident);
    }

    private void UnitsOnCollectionChanged(object sender, EventArgs e)
    {
        // The refresh is queued on the dispatch service, not run inside the handler, and it reads
        // _incident when it runs rather than the sender.
        Context.DispatchService.InvokeAsync(() =>
        {
           RefreshUnits(_incident);
        });
    }

    private void RefreshUnits(ICadIncident cadIncident)
    {
        // The incoming units come from the subclass, so the view shows only the subset it returns.
        _units.UpdateAll(GetUnitCollection(cadIncident.Units));
    }

    protected abstract IReadOnlyCollection<ICadIncidentUnit> GetUnitCollection(ICadIncidentUnits units);
    
    public override ObservableCollection<CadIncidentUnitViewModel> ObservableItems => _units;
    public override string NoContentText => Properties.Resources.Cad_UnitsNone;
    public override bool HasCount => true;
    public override int Count => _units.Count;
    public override string Icon => "IconPtt";
    public override DisplayType? ForcedDisplayType => null;

    public override void OnSelectDefault()
    {
        // Picks the lowest call sign in sorted order, or null when there are no units or no view.
        SelectedItem = UnitsView?.OfType<CadIncidentUnitViewModel>().FirstOrDefault();
    }
    
    public override void SelectItemById(string id)
    {
        // An unknown id falls back to the same first-by-call-sign unit as OnSelectDefault.
        SelectedItem = !_units.Contains(id) ? UnitsView?.OfType<CadIncidentUnitViewModel>().FirstOrDefault() : _units[id];
    }

    protected override void OnPermissionsStateChanged()
    {
        base.OnPermissionsStateChanged();
        
        RaisePropertyChanged(nameof(IsVisible));
    }
    
    public override void Destroy()
    {
        // The guard covers Destroy running before any incident was initialized.
        if (_incident?.Units != null)
        {
            _incident.Units.CollectionChanged -= UnitsOnCollectionChanged;
        }

        UnitsView?.Destroy();
       
        base.Destroy();
    }
}
