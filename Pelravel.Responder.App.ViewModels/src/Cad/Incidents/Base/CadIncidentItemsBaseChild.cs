/*
 * Two panel bases that add selection and permissions to the incident lifecycle. The non-generic
 * class stores the permissions view model before it initialises the incident, so its
 * OnCadIncidentInitialized override can subscribe to permission state changes. It removes that
 * subscription when the incident is detached or the panel is destroyed. The generic class keeps a
 * typed item list and a typed selection that resists being cleared while the old item is still
 * listed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;

public abstract class CadIncidentItemsBaseChild<TViewModel> : CadIncidentItemsBaseChild
    where TViewModel : class, IViewModel
{
    private TViewModel? _selected;
    private ObservableCollection<TViewModel> _items;

    protected CadIncidentItemsBaseChild(ILogger<CadIncidentItemsBaseChild<TViewModel>> logger, IUiContext context,
        string title) : base(logger, context, title)
    {
        _items = new ObservableCollection<TViewModel>();
    }

    protected TViewModel? Selected => SelectedItem as TViewModel;

    public virtual ObservableCollection<TViewModel> ObservableItems
    {
        get => _items;
        set => SetProperty(ref _items, value);
    }

    public override IViewModel? SelectedItem
    {
        get => _selected;
        set
        {
            var oldItem = _selected;
            // A value of another type is stored as null and so counts as clearing the selection.
            if (SetProperty(ref _selected, value as TViewModel))
            {
                OnSelectedItemChanged(oldItem, _selected);
            }
        }
    }

    /// <summary>
    /// Puts the old item back when the selection is cleared but that item is still in
    /// ObservableItems. Example: with items A and B and A selected, setting null restores A under
    /// the SelectedItem name. Once A has been removed from the list, the null is kept.
    /// </summary>
    protected void EnsureSelectedItemIsMaintained(TViewModel? oldItem, TViewModel? newItem)
    {
        if (newItem == null && oldItem != null && ObservableItems != null && ObservableItems.Contains(oldItem))
        {
            SetProperty(ref _selected, oldItem, nameof(SelectedItem));
        }
    }

    public override void SelectDefault()
    {
        OnSelectDefault();
    }

    public virtual void OnSelectDefault()
    {
        // Picks the first item, or null when the list is empty or missing.
        SelectedItem = ObservableItems?.FirstOrDefault();
    }

    protected virtual void OnSelectedItemChanged(TViewModel? oldItem, TViewModel? newItem)
    {
        EnsureSelectedItemIsMaintained(oldItem, newItem);
    }
}

public abstract class CadIncidentItemsBaseChild : CadIncidentBaseChild, IParameterizedViewModel<ICadIncidentPermissionsViewModel>
{
    protected CadIncidentItemsBaseChild(ILogger<CadIncidentItemsBaseChild> logger, IUiContext context,
        string title) : base(logger, context, title)
    {
        
    }

    public abstract string Icon { get; }

    public abstract IViewModel? SelectedItem { get; set; }
    
    /// <summary>
    /// Permissions must be set before Initialize so that the incident hooks can subscribe to them.
    /// If the incident is the one already held, no hooks run and no new subscription is made, but
    /// OnPermissionsInitialised still runs.
    /// </summary>
    public void Initialize(ICadIncidentPermissionsViewModel permissions)
    {
        Permissions = permissions;
        Initialize(permissions.Incident);
        OnPermissionsInitialised();
    }
    
    public ICadIncidentPermissionsViewModel? Permissions { get; private set; }

    public abstract DisplayType? ForcedDisplayType { get; }

    public virtual bool IsVisible => true;
    
    public void SelectDefaultIfNull()
    {
        if (SelectedItem == null)
        {
            SelectDefault();
        }
    }

    public abstract void SelectDefault();
    public abstract void SelectItemById(string id);

    protected virtual void OnPermissionsInitialised()
    {
        
    }
    
    protected virtual void OnPermissionsStateChanged()
    {
        
    }

    private void PermissionsOnStateChanged(object? sender, EventArgs e)
    {
        OnPermissionsStateChanged();
    }

    protected override void OnCadIncidentDestroyed()
    {
        if (Permissions != null)
        {
            Permissions.StateChanged -= PermissionsOnStateChanged;
        }
        base.OnCadIncidentDestroyed();
    }

    protected override void OnCadIncidentInitialized(ICadIncident? cadIncident)
    {
        if (Permissions != null)
        {
            Permissions.StateChanged += PermissionsOnStateChanged;
        }
        base.OnCadIncidentInitialized(cadIncident);
    }

    public override void Destroy()
    {
        if (Permissions != null)
        {
            Permissions.StateChanged -= PermissionsOnStateChanged;
        }
        base.Destroy();
    }
}
