/*
 * Fills an empty address field right away with the device's last known coordinate. It then starts
 * a background GIS reverse lookup that replaces the coordinate with a full address, but only when
 * exactly one CAD boundary matches. A change to the field's value while the lookup runs cancels it
 * through a shared token source, so a late result cannot overwrite the newer value. The lookup is
 * fired without awaiting. It catches and logs its own errors and always releases the token source
 * when it ends.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations
{
    public class CadHereAddressBehaviour : BaseCalculationBehaviour
    {
        private readonly ILogger<CadHereAddressBehaviour> _logger;
        private readonly ICadFormContextInternal _formContext;

        private IInternalPrimitiveField<AddressValue> _addressField;
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Guards _tokenSource, which is created during activation and cancelled from the change
        /// handler, from Deactivate and from the lookup's own finally block, possibly on different
        /// threads.
        /// </summary>
        private readonly object _lock;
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

            // Only an empty address field is defaulted; a field that already has a value gets no
            // handler and no lookup, and Deactivate then does nothing for it.
            if (node is IInternalAddressField addressField && addressField.Value == null)
            {
                _addressField = addressField;
                _cadAgencyKey = addressField.CadAgencyKey;

                var location = _formContext.LocationService.GetLastKnownLocation()?.GeoCoordinate;
                // The coordinate is written before the change handler is attached, so this write
                // does not cancel the lookup it is about to start.
                _addressField.SetValueFromCalculation(location, context);
                addressField.InternalValueChanged += AddressFieldOnInternalValueChanged;

                // Deliberately not awaited; LookupAsync catches every exception itself, so nothing
                // escapes into Activate.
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
                // An existing source is reused, so calls before a cancellation share one token;
                // once TryCancelLookup has cleared the field, the next call makes a fresh source.
                _tokenSource ??= new CancellationTokenSource();
                return _tokenSource.Token;
            }
        }

        private void TryCancelLookup()
        {
            _logger.LogInformation("Cancelling cad here behaviour lookup");
            lock (_lock)
            {
                if (_tokenSource != null)
                {
                    // Cancel, then Dispose, then null, so a second call (for example from the
                    // finally block after a user edit) finds nothing and does nothing.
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
                if (location != null)
                {
                    _logger.LogInformation("Starting cad here address lookup");

                    var request = new GisLookupRequest(location.Value.Latitude, location.Value.Longitude, true, GisLocationRequestLookupType.MapAddress, _cadAgencyKey);
                    var result = await _formContext.GisService.LookupAddressForLocationAsync(request, cancellationToken);
                    // Zero boundaries and several boundaries both end the lookup here, leaving the
                    // coordinate value in the field.
                    if (result.AddressCadBoundaries.Count != 1)
                    {
                        _logger.LogWarning("Could not unambiguously get here address - did not have exactly one jurisdiction");
                        return;
                    }

                    var addressValue = result.ToAddressValue(result.AddressCadBoundaries.Single());

                    // The token is checked again after the await, because a value change can
                    // arrive after the GIS call has returned and must still win.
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
            catch (OperationCanceledException ex)
            {
                _logger.LogInformation(ex, "Cancelled looking up address");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error looking up address");
            }
            finally
            {
                // Runs after success, failure and cancellation alike, so the token source is
                // always released once the lookup is over.
                TryCancelLookup();
            }
        }
    }
}
