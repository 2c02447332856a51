/*
 * Pre-fills an empty address field with the last known position, then replaces it with a
 * reverse-geocoded address. Activate writes the raw coordinate at once, starts the lookup without
 * awaiting it and listens for any later change to the field. Such a change cancels the pending
 * lookup, so a later edit is not overwritten by the lookup result. A lock-guarded
 * CancellationTokenSource is shared between the form thread and the lookup continuation. It is
 * cancelled and disposed when the lookup ends, when the field changes or when the behaviour
 * deactivates.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;

public class CadHereAddressBehaviour : BaseCalculationBehaviour
{
    private readonly ILogger<CadHereAddressBehaviour> _logger;
    private readonly ICadFormContextInternal _formContext;
    private IInternalPrimitiveField<AddressValue>? _addressField;
    private CancellationTokenSource? _tokenSource;
    private readonly object _lock;
    private string? _cadAgencyKey;
    private string? _firstCoverageAreaKey;

    public CadHereAddressBehaviour(ICadFormContextInternal formContext)
    {
        _logger = formContext.LoggerFactory.CreateLogger<CadHereAddressBehaviour>();
        _formContext = formContext;
        _lock = new object();
    }

    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        // A field that already holds a value is left alone, and nothing is subscribed for it.
        if (node is IInternalAddressField addressField && addressField.Value == null)
        {
            _addressField = addressField;
            _cadAgencyKey = addressField.CadAgencyKey;
            _firstCoverageAreaKey = addressField.CadAreaKey;
            var location = _formContext.LocationService.GetLastKnownLocation()?.GeoCoordinate;
            // The handler is attached after this write, so the behaviour's own coordinate value
            // does not cancel the lookup it is about to start.
            _addressField.SetValueFromCalculation(location, context);
            _addressField.InternalValueChanged += AddressFieldOnInternalValueChanged;
            // Not awaited: LookupAsync catches its own exceptions, and Activate returns while the
            // lookup is still running.
            LookupAsync(addressField, location, CreateCancellationToken());
        }
    }

    public override void Deactivate()
    {
        if (_addressField != null)
        {
            TryCancelLookup();
            _addressField.InternalValueChanged -= AddressFieldOnInternalValueChanged;
            _addressField = null;
        }
        base.Deactivate();
    }

    private void AddressFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        TryCancelLookup();
    }
    
    private CancellationToken CreateCancellationToken()
    {
        lock (_lock)
        {
            // Reuses an existing source, so a second call before cancellation returns the same
            // token.
            _tokenSource ??= new CancellationTokenSource();
            return _tokenSource.Token;
        }
    }

    private void TryCancelLookup()
    {
        lock (_lock)
        {
            // The null check makes repeated calls harmless, for example a field change followed by
            // the finally block.
            if (_tokenSource != null)
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
                _tokenSource = null;
            }
        }
    }

    private async Task LookupAsync(IInternalPrimitiveField<AddressValue> addressField, GeoCoordinate? location, CancellationToken cancellationToken)
    {
        try
        {
            if (location.HasValue)
            {
                var gisLookupRequest = new GisLookupRequest(location.Value.Latitude, location.Value.Longitude, true, GisLocationRequestLookupType.HouseNumberZipCode, _cadAgencyKey);
                var result = await _formContext.GisService.LookupAddressForLocationAsync(gisLookupRequest, cancellationToken);
                // Uses the first CAD boundary of the result. If there is none, the area key
                // captured in Activate is used instead.
                var cadBoundary = result.AddressCadBoundaries.FirstOrDefault();
                var value = cadBoundary != null ? result.ToAddressValue(cadBoundary) : result.ToAddressValue(_firstCoverageAreaKey);
                // Checked again after the await, because cancellation can arrive after the GIS
                // call has already returned.
                if (value != null && !cancellationToken.IsCancellationRequested)
                {
                    addressField.SetValueFromEdit(value);
                }
            }
        }
        catch (OperationCanceledException e)
        {
            _logger.LogInformation(e, "Cancelled looking up address");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error looking up address");
        }
        finally
        {
            // Releases the token source on every exit path, including success.
            TryCancelLookup();    
        }
    }
}
