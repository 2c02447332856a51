/*
 * Runs the address entry dialog. It creates one AddressFieldValueViewModel and hands that same
 * instance to every input tab, so the map, manual and any other inputs all read and write one
 * address. OnShown must run before the commands are used: it loads the dialog parameter, fills the
 * value from the field and selects a tab. Ok asks the selected input to submit. It then either
 * writes the value back through the parameter or passes it to the jurisdiction dialog. OnClosed
 * detaches every handler and destroys the value and the inputs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddressFieldDialogViewModel : BaseDialogViewModel
{
    private readonly IMapLocationService _mapLocationService;
    private AddressFieldDialogParameter _parameter;
    private ActionCommandBase _okCommand;
    private ActionCommandBase _clearCommand;
    private ActionCommandBase _setCurrentLocationCommand;
    /// <summary>
    /// Last address validity seen, kept so that CanExecuteChanged on Ok is raised only when
    /// validity actually flips.
    /// </summary>
    private bool _hasValidAddress;

    public AddressFieldDialogViewModel(IUiContext uiContext,
        ILogger<BaseDialogViewModel> logger,
        IGisServiceAddressVerification addressVerification,
        IMapLocationService mapLocationService,
        IEnumerable<IAddressFieldInputViewModel> inputs)
        : base(logger, uiContext)
    {
        _mapLocationService = mapLocationService;
        Title = Resources.DataModel_Address;

        // The shared value lives for the whole dialog and is given to each input in OnShown.
        Value = new AddressFieldValueViewModel(addressVerification, uiContext.DispatchService);
        Value.RegisterPropertyChangeEvent(nameof(AddressFieldValueViewModel.IsVerifying), OnValueVerifyingChanged);
        Value.AddressChanged += ValueOnAddressChanged;
        // Address and location changes both run the same validity check, because either can change
        // HasValidAddress.
        Value.LocationChanged += ValueOnAddressChanged;

        // Inputs are ordered by Index, so Inputs[0] (the lowest Index) is the fallback tab in
        // OnShown.
        Inputs = inputs.OrderBy(x => x.Index).ToList();

        // Detached again in OnClosed, so the service does not keep calling this dialog after it
        // closes.
        _mapLocationService.StatusUpdated += MapLocationServiceOnStatusUpdated;
    }

    public AddressFieldValueViewModel Value { get; }

    public List<IAddressFieldInputViewModel> Inputs { get; }

    /// <summary>
    /// Commands are created lazily on first access, so the handlers below use ?. and send no
    /// notification until a binding has asked for the command.
    /// </summary>
    public System.Windows.Input.ICommand OkCommand => _okCommand ?? (_okCommand = CreateCommand(UserAction.GisLocationPopupConfirm, Ok, CanOk));

    public System.Windows.Input.ICommand ClearCommand => _clearCommand ?? (_clearCommand = CreateCommand(UserAction.GisLocationPopupClear, Clear));

    public System.Windows.Input.ICommand SetCurrentLocationCommand => _setCurrentLocationCommand ??
                                                                      (_setCurrentLocationCommand =
                                                                          CreateCommand(UserAction.GisLocationPopupSetCurrentLocation, SetCurrentLocation,
                                                                              CanSetCurrentLocation));

    private void MapLocationServiceOnStatusUpdated(object sender, EventArgs e)
    {
        // The status event is posted through the dispatch service so that CanExecuteChanged is
        // raised on the UI context.
        _uiContext.DispatchService.InvokeAsync(() => { _setCurrentLocationCommand?.RaiseCanExecuteChanged(); });
    }

    public bool CanSetCurrentLocation()
    {
        return _mapLocationService.IsAvailable;
    }

    public void SetCurrentLocation()
    {
        // Inputs are told first, before the value changes. The manual tab clears its form and
        // drops its manual-entry flag, so the new location can flow into the form instead of being
        // blocked.
        Inputs.ForEach(x => { x.SettingCurrentLocation(); });

        // With no known position this passes null on to the value.
        var lastKnownLocation = _mapLocationService.LastKnownLocation?.GeoCoordinate;
        Value.UpdateFromMapLocation(lastKnownLocation);
    }

    private void Clear()
    {
        Value.ClearAllFields();
        // The value is cleared before the inputs are told, so the map tab re-centres from an
        // already empty location.
        Inputs.ForEach(x => { x.ValueCleared(); });
        UpdateIsValid();
    }

    private bool CanOk()
    {
        // Ok stays disabled while the value is verifying, and the parameter decides whether the
        // current value is acceptable.
        return !Value.IsVerifying && _parameter.CanSetValue(Value.ToValue());
    }

    private void Ok()
    {
        // First throws if no tab is selected; OnShown always selects one. TrySubmit lets the
        // manual tab push its form into Value before the checks below.
        if (Inputs.First(x => x.IsSelected).TrySubmit())
        {
            if (Value.RequiresJurisdictionCheck)
            {
                // This dialog stays open here; the jurisdiction dialog closes it after a
                // jurisdiction has been set.
                _uiContext.OpenJurisdictionDialog(_parameter, Value, Tag);
            }
            else
            {
                _parameter.SetValue(Value.ToValue());
                Close();
            }
        }
    }

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        _parameter = p.Get<AddressFieldDialogParameter>("AddressFieldParameters");
        // The value is filled before the inputs are initialised, so each input starts from the
        // field's existing address.
        Value.UpdateFromValue(_parameter.Field);

        Inputs.ForEach(x => { x.Initialize(Value, _parameter); });

        var inputType = p.Get<Type>("SelectedTab");
        // The tab is matched by exact runtime type, so a subclass of the requested type does not
        // match. If nothing matches, the first tab is used, which throws when Inputs is empty.
        var selectedInput = Inputs.FirstOrDefault(x => x.GetType() == inputType);
        if (selectedInput != null)
        {
            selectedInput.IsSelected = true;
        }
        else
        {
            Inputs[0].IsSelected = true;
        }

        // Sets the starting validity so that later address events compare against the loaded
        // value.
        UpdateIsValid();
    }

    private void OnValueVerifyingChanged(object sender, PropertyChangedEventArgs e)
    {
        _okCommand?.RaiseCanExecuteChanged();
    }

    private void ValueOnAddressChanged(object sender, EventArgs e)
    {
        UpdateIsValid();
    }

    private void UpdateIsValid()
    {
        var isValid = Value.HasValidAddress;
        if (!Equals(_hasValidAddress, isValid))
        {
            _hasValidAddress = isValid;
            _okCommand?.RaiseCanExecuteChanged();
        }
    }

    public override void OnClosed()
    {
        base.OnClosed();

        // Handlers are removed before Destroy so that no event reaches a destroyed value or input.
        _mapLocationService.StatusUpdated -= MapLocationServiceOnStatusUpdated;

        Value.RemovePropertyChangeEvent(nameof(AddressFieldValueViewModel.IsVerifying), OnValueVerifyingChanged);
        Value.AddressChanged -= ValueOnAddressChanged;
        Value.LocationChanged -= ValueOnAddressChanged;
        Value?.Destroy();
        Inputs.ForEach(x => { x.Destroy(); });
    }
}
