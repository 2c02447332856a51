/*
 * Shows the address field on the form. Commands open the address dialog, optionally on its map
 * tab, or clear the value, and a small map preview pins the stored coordinate. The constructor
 * disables the map context's own-location display, adds a layer holding one location graphic, and
 * draws the current value. Each later field value change calls UpdateMap again, which moves the
 * pin and recentres the map, but only for Exact or Range proximity. Destroy drops the lazily
 * created commands and destroys the map context.
 */
using System;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
  /// <summary>
  /// <see cref="AddressFieldViewModel"/> class that presents an <see cref="IAddressField"/> and allows the user to enter a value for it.
  /// </summary>
  public class AddressFieldViewModel : BasePrimitiveFieldViewModel<AddressValue, IAddressField>
  {
    private ActionCommandBase _showInputDialogCommand;
    private ActionCommandBase _clearValueCommand;
    private ActionCommandBase _showMapInInputDialogCommand;
    private IMapContext _mapContext;

    /// <summary>
    /// The one pin in the preview layer; its Location is what ShowMapSnapshot checks.
    /// </summary>
    private readonly IMapGraphic _locationGraphic;

    /// <summary>
    /// Constructor that accepts a <see cref="IAddressField"/> and hooks up events to listen for changes to the
    /// <see cref="IFormSubField.Value"/> and the <see cref="BaseFormFieldViewModel{TField}.VisualState"/>
    /// </summary>
    /// <param name="primitiveField">A <see cref="IAddressField"/> with which to initialize.</param>
    /// <param name="logger">The <see cref="ILogger{AddressFieldViewModel}"/> to use</param>
    /// <param name="parentViewModel">The parent view model to this view model.</param>
    /// <param name="formViewModelContext">The <see cref="IFormViewModelContext"/> for this form.</param>
    /// <param name="mapContext">The <see cref="IMapContext"/> to use for the map.</param>
    public AddressFieldViewModel(IAddressField primitiveField,
                                 ILogger<AddressFieldViewModel> logger,
                                 ICompositeNodeViewModel parentViewModel,
                                 IFormViewModelContext formViewModelContext,
                                 IMapContext mapContext)
      : base(primitiveField, logger, parentViewModel, formViewModelContext)
    {
      _mapContext = mapContext;
      // The preview shows only the address pin, so the map's display of the device's own location
      // is turned off.
      _mapContext.Controller.LocationDisplayController.IsEnabled = false;

      IMapGraphicsLayer layer = _mapContext.Controller.GraphicsLayerController.AddLayer("Address Location");
      // Created with no location, so nothing is drawn until UpdateMap gives it a coordinate.
      _locationGraphic        = layer.AddGraphic(null, CommonMapIcons.LocationIcon(44));

      // Draws whatever value the field already holds at construction.
      UpdateMap();
    }

    /// <summary>
    /// The map context for this view model.
    /// </summary>
    public IMapContext MapContext
    {
      get => _mapContext;
      private set => SetProperty(ref _mapContext, value);
    }

    /// <summary>
    /// True if this address has been verified; otherwise, false.
    /// </summary>
    public bool IsVerified => Field.Value?.IsVerified ?? false;

    /// <summary>
    /// True if the map snapshot should be shown; otherwise, false.
    /// </summary>
    public bool ShowMapSnapshot
    {
      get
      {
        // For unsupported proximities the pin is never updated, so the preview stays hidden.
        if (!SupportsMapSnapshot)
          return false;

        return _locationGraphic.Location.HasValue;
      }
    }

    /// <summary>
    /// A command to show a dialog to allow the user to enter a value
    /// </summary>
    public ICommand ShowInputDialogCommand
    {
      // Created on first access and reused; it can execute only while the field is editable.
      get { return _showInputDialogCommand ?? (_showInputDialogCommand = CreateCommand(UserAction.CommandAddressFieldOpenDialog, ShowInputDialog, CanShowInputDialog)); }
    }

    /// <summary>
    /// A command to show the map dialog to allow the user to enter a value
    /// </summary>
    public ICommand ShowMapInInputDialogCommand
    {
      // Shares the plain dialog's can-execute rule, so both open-dialog commands enable and
      // disable together.
      get { return _showMapInInputDialogCommand ?? (_showMapInInputDialogCommand = CreateCommand(UserAction.CommandAddressFieldOpenMapDialog, ShowMapInInputDialog, CanShowInputDialog)); }
    }

    /// <summary>
    /// A command to clear the current value.
    /// </summary>
    public ICommand ClearValueCommand
    {
      get { return _clearValueCommand ?? (_clearValueCommand = CreateCommand(UserAction.CommandAddressFieldClear, ClearValue, CanClearValue)); }
    }

    private bool SupportsMapSnapshot
    {
      get
      {
        // Only Here and Near give a point worth previewing; any other proximity turns the map
        // preview off.
        switch (Field.Proximity)
        {
          case AddressFieldTypeProximity.Here:
          case AddressFieldTypeProximity.Near:
            return true;

          default:
            return false;
        }
      }
    }

    private bool CanShowInputDialog() => IsEditable;

    private void ShowInputDialog() => ShowInputDialogWithTab();

    private void ShowMapInInputDialog() => ShowInputDialogWithTab(typeof(AddressFieldMapViewModel));

    private void ShowInputDialogWithTab(Type selectedTabType = null)
    {
      // A null tab type leaves the choice of opening tab to the dialog.
      Context.UiContext.OpenAddressFieldDialog(new AddressFieldDialogParameter(Field), selectedTabType);
    }

    private bool CanClearValue() => IsEditable;

    private void ClearValue()
    {
      Value = null;
    }

    /// <inheritdoc />
    protected override void LoadFromModel()
    {
      base.LoadFromModel();

      // IsVerified is computed from Field.Value and has no setter, so it must be raised after the
      // model reloads.
      RaisePropertyChanged(nameof(IsVerified));
    }

    /// <inheritdoc />
    protected override void OnVisualStateChanged()
    {
      base.OnVisualStateChanged();

      // Editability follows the visual state, so each command that has been created re-queries
      // CanExecute.
      _showInputDialogCommand?.RaiseCanExecuteChanged();
      _showMapInInputDialogCommand?.RaiseCanExecuteChanged();
      _clearValueCommand?.RaiseCanExecuteChanged();
    }

    /// <inheritdoc />
    protected override void OnFieldValueChanged()
    {
      base.OnFieldValueChanged();
      UpdateMap();
    }

    private void UpdateMap()
    {
      // For unsupported proximities the graphic is left untouched and ShowMapSnapshot is not
      // raised.
      if (SupportsMapSnapshot)
      {
        GeoCoordinate? location = Field.Value?.Location;
        // A null location hides the pin and leaves the map centred where it was.
        _locationGraphic.Location = location;

        // Recentres on the new point at a fixed preview scale.
        if (location.HasValue)
          _mapContext.Controller.ViewpointController.SetMapCenterAndScale(location.Value, 8000);
        
        RaisePropertyChanged(nameof(ShowMapSnapshot));
      }
    }

    /// <inheritdoc/>
    public override void Destroy()
    {
      // Base cleanup runs first; the commands are then nulled so they would be rebuilt lazily if
      // read again.
      base.Destroy();

      _showInputDialogCommand = null;
      _showMapInInputDialogCommand = null;
      _clearValueCommand = null;

      // The map context is destroyed and released through the setter, which raises a change for
      // MapContext.
      MapContext?.Destroy();
      MapContext = null;
    }
  }
}
