/*
 * Supplies a form's creation address as a value source that fills itself from a reverse-geocoding
 * lookup. When a location is set, it first shows an address built straight from the coordinate and
 * keeps that coordinate as pending. A GIS lookup then runs only once four things hold: the form is
 * activated for edit, something has read Value, a coordinate is pending, and the cancellation
 * source still exists. When the lookup succeeds, the result is written back inside a form edit.
 * Deactivate cancels any lookup in flight and discards the cancellation source.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.ValueSource
{
    public class LookupAddressValueSource : FormVariableValueSource<AddressValue>
    {
        private readonly ILogger<LookupAddressValueSource> _logger;

        private readonly IFormInternal _form;
        private readonly IFormContext _formContext;
        /// <summary>
        /// Set to null by Deactivate and made again by the next Activate for edit. CheckLookup needs
        /// it to be non-null.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource = new();

        private readonly bool _includeBoundaryInformation;

        /// <summary>
        /// Cleared as soon as a lookup starts, so each location set is looked up at most once.
        /// </summary>
        private GeoCoordinate? _pendingLookupLocation;

        /// <summary>
        /// Incremented on every SetLocation, so a lookup result applies only to the location it was started for.
        /// </summary>
        private int _locationVersion;

        private bool _isActivatedForEdit;

        private bool _addressRequired;

        public LookupAddressValueSource(IFormInternal form, IFormContext formContext, bool includeBoundaryInformation) : base(
            Core.DataModel.Services.Base.Form.ValueSource.DataType.Address, PrintFormatter)
        {
            _form = form;
            _formContext = formContext;
            _logger = formContext.LoggerFactory.CreateLogger<LookupAddressValueSource>();

            _includeBoundaryInformation = includeBoundaryInformation;
        }

        /// <summary>
        /// Reading the value counts as demand for the address. A source that no expression ever
        /// reads never calls the GIS service.
        /// </summary>
        public override AddressValue? Value
        {
            get
            {
                ValueRequested();
                return base.Value;
            }
        }

        private void ValueRequested()
        {
            _addressRequired = true;
            CheckLookup();
        }

        /// <summary>
        /// The placeholder built from the raw coordinate is visible at once. The lookup may replace
        /// it later. A null location still becomes the pending value, and CheckLookup then skips
        /// it.
        /// </summary>
        public void SetLocation(GeoCoordinate? location, IFormUpdateContext context)
        {
            _pendingLookupLocation = location;
            _locationVersion++;

            SetValue(AddressValue.FromLocation(location), context);
        }

        /// <summary>
        /// Only forms activated for editing trigger lookups. Any other activation reason leaves the
        /// source passive.
        /// </summary>
        public void Activate(IFormUpdateContext context)
        {
            if (_form.ActivationReason == ActivationReason.Edit)
            {
                _isActivatedForEdit = true;
                _cancellationTokenSource ??= new CancellationTokenSource();
                CheckLookup();
            }
        }

        private void CheckLookup()
        {
            // Example: SetLocation is called while the form is created, Activate runs with reason
            // Edit, and then an expression reads Value. That read is the call that finally starts
            // the lookup.
            if (_isActivatedForEdit && _addressRequired && _pendingLookupLocation != null && _cancellationTokenSource != null)
            {
                StartLookup(_pendingLookupLocation.Value);
                _pendingLookupLocation = null;
            }
        }

        private void StartLookup(GeoCoordinate location)
        {
            // The task is not awaited. Failures are caught and logged inside LookupAsync, so they
            // never reach the getter that triggered the lookup.
            LookupAsync(location, _cancellationTokenSource!.Token);
        }

        private async Task LookupAsync(GeoCoordinate location, CancellationToken cancellationToken)
        {
            var version = _locationVersion;
            try
            {
                if (await LookupAddressAsync(location, _includeBoundaryInformation, cancellationToken) is {} address)
                {
                    // The result is applied through a form edit so that it gets an update context.
                    // Cancellation is checked again at this point because Deactivate may have run
                    // while the GIS call was awaited.
                    _form.Edit(context =>
                    {
                        if (!cancellationToken.IsCancellationRequested && version == _locationVersion)
                            SetValue(address, context);
                    });
                }
                else _logger.LogInformation("Lookup address was null. IsCancelled: {isCancelled}", cancellationToken.IsCancellationRequested);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the placeholder address stays as the value.
                _logger.LogError(e, "Unable to complete address lookup");
            }
        }

        /// <summary>
        /// A null location returns null without calling the GIS service. A null GIS result also
        /// gives null.
        /// </summary>
        public async Task<AddressValue?> LookupAddressAsync(GeoCoordinate? requestLocation, bool includeBoundaryInformation, CancellationToken cancellationToken)
        {
            if (requestLocation.HasValue)
            {
                var location = requestLocation.Value;
                var request = new GisLookupRequest(location.Latitude, location.Longitude, includeBoundaryInformation, GisLocationRequestLookupType.Address, null);
                var result = await _formContext.GisService.LookupAddressForLocationAsync(request, cancellationToken);

                return result?.ToAddressValue();
            }

            return null;
        }

        /// <summary>
        /// The pattern argument is ignored. Addresses always print through their ToString.
        /// </summary>
        private static string? PrintFormatter(AddressValue? value, string? pattern)
        {
            return value?.ToString();
        }

        /// <summary>
        /// Does nothing unless the source was activated for edit. Otherwise it drops any pending
        /// coordinate, and then cancels and disposes the token source exactly once.
        /// </summary>
        public void Deactivate()
        {
            if (!_isActivatedForEdit)
                return;

            _isActivatedForEdit = false;
            _pendingLookupLocation = null;

            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
        }

    }
}
