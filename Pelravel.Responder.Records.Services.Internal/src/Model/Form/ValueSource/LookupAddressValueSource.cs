/*
 * Supplies a form address derived from a coordinate and replaces it with a looked-up address when
 * possible. SetLocation at once sets an address built from the coordinate and keeps the coordinate
 * as pending. A lookup starts only when the source is active, its value has been read at least
 * once and a coordinate is pending. The lookup is not awaited; it writes its result through a form
 * edit unless a newer location, a newer lookup or deactivation cancelled it first.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.ValueSource;

public class LookupAddressValueSource : FormVariableValueSource<AddressValue>
{
    private readonly IFormInternal _form;
    private readonly IFormContext _formContext;
    private readonly bool _includeBoundaryInformation;

    private GeoCoordinate? _pendingLookupLocation;
    private bool _isActive;
    /// <summary>
    /// Set on the first read of Value and never cleared, so after one read every later location is
    /// looked up while active.
    /// </summary>
    private bool _addressRequired;

    private CancellationTokenSource _cancellationTokenSource = new();

    public LookupAddressValueSource(IFormInternal form, IFormContext formContext, bool includeBoundaryInformation) :
        base(DataType.Address, PrintFormatter)
    {
        _form = form;
        _formContext = formContext;
        _includeBoundaryInformation = includeBoundaryInformation;
    }

    public override AddressValue Value
    {
        get
        {
            // Reading may start a lookup, but the value returned is the current one, not the
            // looked-up address.
            ValueRequested();

            return base.Value;
        }
    }

    private void ValueRequested()
    {
        _addressRequired = true;
        CheckLookup();
    }

    public void SetLocation(GeoCoordinate? location, IFormUpdateContext context)
    {
        _pendingLookupLocation = location;
        // Cancels any running lookup so its late result cannot overwrite the address for this
        // newer location.
        _cancellationTokenSource.Cancel();
        SetValue(AddressValue.FromLocation(location), context);
    }

    public void Activate(IFormUpdateContext context)
    {
        _isActive = true;
        CheckLookup();
    }

    private void CheckLookup()
    {
        if (_isActive && _addressRequired && _pendingLookupLocation!=null)
        {
            StartLookup(_pendingLookupLocation.Value);
            // Cleared once started so the same coordinate is not looked up twice.
            _pendingLookupLocation = null;
        }
    }

    private void StartLookup(GeoCoordinate location)
    {
        _cancellationTokenSource.Cancel();
        // Each lookup gets its own token source, and the previous one is cancelled first, so only
        // the latest lookup can write.
        _cancellationTokenSource = new CancellationTokenSource();
        _ = LookupAsync(location, _cancellationTokenSource.Token);
    }

    private async Task LookupAsync(GeoCoordinate location, CancellationToken cancellationToken)
    {
        try
        {
            if (await _formContext.LookupAddressAsync(location, _includeBoundaryInformation, cancellationToken) is
                { } address)
            {
                _form.Edit(context =>
                {
                    // Checked again inside the edit because cancellation can come after the lookup
                    // returns but before the edit runs.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        SetValue(address, context);
                    }
                });
            }
        }
        catch (Exception)
        {
        }
    }

    private static string? PrintFormatter(AddressValue? value, string pattern)
    {
        return value?.ToString();
    }

    public void Deactivate()
    {
        _isActive = false;
        // Dropping the pending coordinate means reactivating will not look it up; another
        // SetLocation is needed.
        _pendingLookupLocation = null;
        _cancellationTokenSource.Cancel();
    }
}
