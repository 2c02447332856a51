/*
 * Presents an address form field whose value is edited through a dialog. When the field's
 * proximity is RequiredAddress or RequiredLocation, the value is also shown as a pin on a map
 * snapshot. The constructor adds a graphics layer holding one location graphic and syncs it with
 * the current value, and every later value change re-syncs it through UpdateMap. Commands for
 * opening the dialog (optionally on its map tab) and for clearing the value are enabled only while
 * the field is editable. They are re-queried whenever the visual state changes. Destroy drops the
 * commands and destroys the map context.
 */
using System;
using System.Runtime.CompilerServices;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddressFieldViewModel : BasePrimitiveFieldViewModel<AddressValue, IAddressField>
{
    public AddressFieldViewModel(IAddressField primitiveField, ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext,
        IMapContext mapContext) : base(primitiveField, parentViewModel, formViewModelContext)
    {
        _mapContext = mapContext;
        _mapContext.Controller.LocationDisplayController.IsEnabled = false;

        IMapGraphicsLayer graphicsLayer = _mapContext.Controller.GraphicsLayerController.AddLayer("Address Location");
        // The graphic starts with no location; UpdateMap places it only when the proximity
        // supports a snapshot.
        _locationGraphic = graphicsLayer.AddGraphic(null, CommonMapIcons.LocationIcon(), null);

        UpdateMap();
    }

    public IMapContext MapContext
    {
        get { return _mapContext; }
        private set { SetProperty(ref _mapContext, value); }
    }

    public bool IsVerified => Field.Value?.IsVerified ?? false;

    public bool ShowMapSnapshot
    {
        get
        {
            bool supportsMapSnapshot = SupportsMapSnapshot;
            // For example, a RequiredAddress field whose value has no location leaves the graphic
            // unset, so the snapshot stays hidden.
            return supportsMapSnapshot && _locationGraphic.Location.HasValue;
        }
    }

    /// <summary>
    /// Each command is created on first access and cached until Destroy nulls its field.
    /// </summary>
    public ActionCommand ShowInputDialogCommand => _showInputDialogCommand ??=
        new ActionCommand(ShowInputDialog, CanShowInputDialog);

    public ActionCommand ShowMapInInputDialogCommand => _showMapInInputDialogCommand ??=
        new ActionCommand(ShowMapInInputDialog, CanShowInputDialog);

    public ActionCommand ClearValueCommand => _clearValueCommand ??=
        new ActionCommand(ClearValue, CanClearValue);

    private bool SupportsMapSnapshot
    {
        get
        {
            AddressFieldTypeProximity proximity = Field.Proximity;
            bool supports = proximity == AddressFieldTypeProximity.RequiredAddress ||
                            proximity == AddressFieldTypeProximity.RequiredLocation;
            return supports;
        }
    }

    private bool CanShowInputDialog()
    {
        return IsEditable;
    }

    private void ShowInputDialog()
    {
        ShowInputDialogWithTab();
    }

    private void ShowMapInInputDialog()
    {
        ShowInputDialogWithTab(typeof(AddressFieldMapViewModel));
    }

    private void ShowInputDialogWithTab(Type selectedTabType = null)
    {
        // A null SelectedTab leaves the tab choice to the dialog, while ShowMapInInputDialog
        // passes AddressFieldMapViewModel to preselect the map tab.
        NavigationParameters parameters = new()
        {
            {
                "AddressFieldParameters",
                new AddressFieldDialogParameter(Field)
            },
            { nameof(NavigationParameters.SelectedTab), selectedTabType }
        };

        Context.DialogService.Show<AddressFieldDialogViewModel>(parameters);
    }

    private bool CanClearValue()
    {
        return IsEditable;
    }

    private void ClearValue()
    {
        Value = null;
    }

    protected override void LoadFromModel()
    {
        base.LoadFromModel();
        // IsVerified is derived from Field.Value and has no setter, so it must be announced by
        // hand after a reload.
        RaisePropertyChanged(nameof(IsVerified));
    }

    protected override void OnVisualStateChanged()
    {
        base.OnVisualStateChanged();

        // All three commands test IsEditable, so their enabled state is refreshed here.
        ShowInputDialogCommand.RaiseCanExecuteChanged();
        ShowMapInInputDialogCommand.RaiseCanExecuteChanged();
        ClearValueCommand.RaiseCanExecuteChanged();
    }

    protected override void OnFieldValueChanged()
    {
        base.OnFieldValueChanged();
        UpdateMap();
    }

    private void UpdateMap()
    {
        // For other proximity values the graphic is never moved and ShowMapSnapshot is false
        // regardless.
        if (SupportsMapSnapshot)
        {
            GeoCoordinate? location = Field.Value?.Location;
            // A null value or location clears the graphic, which hides the snapshot.
            _locationGraphic.Location = location;

            if (location.HasValue)
            {
                // Only a real coordinate recentres the map, at a fixed scale of 8000.
                _mapContext.Controller.ViewpointController.SetMapCenterAndScale(location.Value, 8000);
            }

            RaisePropertyChanged(nameof(ShowMapSnapshot));
        }
    }

    public override void Destroy()
    {
        base.Destroy();

        _showInputDialogCommand = null;
        _showMapInInputDialogCommand = null;
        _clearValueCommand = null;

        MapContext?.Destroy();
        // Going through the property setter raises a change notification for MapContext.
        MapContext = null;
    }

    private ActionCommand _showInputDialogCommand;
    private ActionCommand _clearValueCommand;
    private ActionCommand _showMapInInputDialogCommand;
    private IMapContext _mapContext;

    private readonly IMapGraphic _locationGraphic;
}
