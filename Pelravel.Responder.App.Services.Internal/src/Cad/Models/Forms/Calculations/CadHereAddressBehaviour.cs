/*
 * Pre-fills an empty address field with the device's last known coordinate, then tries to replace
 * it with an address looked up for that point. Activate writes the coordinate as a calculated
 * value, subscribes to the field's change event and starts LookupAsync without awaiting it. One
 * CancellationTokenSource, guarded by _lock, is shared by the lookup, the change handler and
 * Deactivate. Any change to the field or deactivation cancels and discards it, and the lookup
 * discards it when it ends.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;

public class CadHereAddressBehaviour : BaseCalculationBehaviour
{
    private readonly ILogger<CadHereAddressBehaviour> _logger;
    private readonly ICadFormContextInternal _formContext;

    private IInternalPrimitiveField<AddressValue> _addressField;
    /// <summary>
    /// Created lazily by CreateCancellationToken and reset to null by TryCancelLookup, so at most
    /// one source exists at a time; null means no lookup is pending.
    /// </summary>
    private CancellationTokenSource _tokenSource;
    /// <summary>
    /// Guards every read and write of _tokenSource, because the lookup's finally block may resume
    /// on a different thread from the change handler or Deactivate.
    /// </summary>
    private readonly object _lock;
    /// <summary>
    /// Captured from the field at activation and passed into the lookup request; it stays null when
    /// the field already had a value.
    /// </summary>
    private string _cadAgencyKey;

    public CadHereAddressBehaviour(ICadFormContextInternal formContext)
    {
        _logger = formContext.LoggerFactory.CreateLogger<CadHereAddressBehaviour>();
        _formContext = formContext;
        _lock = new object();
    }

    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        // Only address fields get the behaviour. For any other node it stays inert, and Deactivate
        // then does nothing because _addressField is never set.
        if (node is not IInternalAddressField addressField)
        {
            return;
        }

        // An address already present is kept, so neither the location fill nor the lookup happens.
        if (addressField.Value == null)
        {
            _addressField = addressField;
            _cadAgencyKey = addressField.CadAgencyKey;

            var location = _formContext.LocationService.GetLastKnownLocation()?.GeoCoordinate;
            // The coordinate, which is null when no location is known, is written first, so the
            // field holds the device position before the asynchronous lookup completes.
            _addressField.SetValueFromCalculation(location, context);
            // From here on any change the field reports cancels the pending lookup, including an
            // address the user types.
            _addressField.InternalValueChanged += AddressFieldOnInternalValueChanged;

            // The discarded task lets Activate return at once, and LookupAsync catches every
            // exception itself, so none goes unobserved.
            _ = LookupAsync(addressField, location, CreateCancellationToken());
        }
    }

    public override void Deactivate()
    {
        if (_addressField != null)
        {
            // Cancels a lookup still in flight so that its final cancellation check stops it from
            // writing into a detached field.
            TryCancelLookup();
            _addressField.InternalValueChanged -= AddressFieldOnInternalValueChanged;
            _addressField = null;
        }

        base.Deactivate();
    }

    private void AddressFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        // If the address is changed cancel the gis lookup behaviour
        TryCancelLookup();
    }

    /// <summary>
    /// Returns the token of the current source and creates one if none exists. A second call before
    /// cancellation returns the same token, so both callers share one cancellation.
    /// </summary>
    private CancellationToken CreateCancellationToken()
    {
        lock (_lock)
        {
            // Create a new cancellation token if there isn't one
            if (_tokenSource == null)
            {
                _tokenSource = new CancellationTokenSource();
            }

            return _tokenSource.Token;
        }
    }

    /// <summary>
    /// Cancels, disposes and clears the shared source under the lock. If no source exists, the call
    /// only logs.
    /// </summary>
    private void TryCancelLookup()
    {
        _logger.LogInformation("Cancelling cad here behaviour lookup");
        lock (_lock)
        {
            if (_tokenSource != null)
            {
                _tokenSource.Cancel();
                // Dispose of the token source
                _tokenSource.Dispose();
                // Clear the token source
                _tokenSource = null;
            }
        }
    }

    /// <summary>
    /// Writes the address only when exactly one jurisdiction boundary matches and the token was not
    /// cancelled while the service call was awaited.
    /// </summary>
    private async Task LookupAsync(IInternalPrimitiveField<AddressValue> addressField, GeoCoordinate? location, CancellationToken cancellationToken)
    {
        try
        {
            if (location.HasValue)
            {
                _logger.LogInformation("Starting cad here address lookup");
                var request = new GisLookupRequest(location.Value.Latitude, location.Value.Longitude, true, GisLocationRequestLookupType.Address, _cadAgencyKey);
                var result = await _formContext.GisService.LookupAddressForLocationAsync(request, cancellationToken);

                // With zero boundaries, or two or more, the coordinate written in Activate stays
                // as the field's value.
                if (result.AddressCadBoundaries.Count != 1)
                {
                    _logger.LogWarning("Could not unambiguously get here address - did not have exactly one jurisdiction");
                    return;
                }

                var addressValue = result.ToAddressValue(result.AddressCadBoundaries.Single());

                // Cancellation is checked again after the await, because the service may return
                // normally after the token was cancelled, and an edit made meanwhile must not be
                // overwritten.
                if (addressValue != null && !cancellationToken.IsCancellationRequested)
                {
                    _logger.LogInformation("Setting address from cad here behaviour");
                    addressField.SetValueFromEdit(addressValue);
                }
                else
                {
                    _logger.LogWarning("Could not set address from cad here address behaviour");
                }
            }
            else
            {
                _logger.LogWarning("Could not start cad here address lookup - location was null");
            }
        }
        catch (OperationCanceledException exception)
        {
            _logger.LogInformation(exception, "Cancelled looking up address");
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error looking up address");
        }
        finally
        {
            // Always clears the shared source when the lookup ends, so a later
            // CreateCancellationToken starts a fresh one.
            TryCancelLookup();
        }
    }
}
