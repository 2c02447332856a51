/*
 * Records a form's creation step, together with where the form was created. Record stamps the step
 * and then takes the last known device location. It stores that location as a DTO and as a
 * coordinate value source, and passes it to the lookup-address source that supplies the creation
 * address. Activate and Deactivate pass through to that address source, which controls when the
 * lookup may run.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.ValueSource;
using Pelravel.Responder.App.Services.Internal.Records.Util;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData
{

    public class CreatedTransition : BaseTimestampedTransition<CreatedV3>
    {
        private readonly IFormContext _formContext;
        private CreatedLocation? _locationDto;
        private readonly FormVariableValueSource<GeoCoordinate?> _creationLocation;
        private readonly LookupAddressValueSource _creationAddress;
        public IValueSource<GeoCoordinate?> CreationLocationValueSource => _creationLocation;
        public IValueSource<AddressValue?> CreationAddressValueSource => _creationAddress;

        public CreatedTransition(IUser currentUser, IFormInternal form, IFormContext formContext, bool usesLookupBoundaries)
            : base(currentUser, formContext.TimeProvider)
        {
            _formContext = formContext;
            _creationLocation = new FormVariableValueSource<GeoCoordinate?>(DataType.Coordinate, LiteralFormatter.PrintLocationValue);
            _creationAddress = new LookupAddressValueSource(form, formContext, usesLookupBoundaries);
        }

        /// <summary>
        /// If no location is known, both the creation location and the address stay unset.
        /// </summary>
        public override void Record(IFormUpdateContext context, DateTimeOffset? timestamp = null)
        {
            base.Record(context, timestamp);

            var location = _formContext.FormMetadataProvider.GetLastKnownLocationValue();
            if (location != null)
            {
                _locationDto = location.ToCreationLocation();
                // The same coordinate goes to the address source. It shows a coordinate-based
                // placeholder at once and queues the reverse lookup.
                var geoCoordinate = new GeoCoordinate?(location.GeoCoordinate);
                _creationLocation.SetValue(geoCoordinate, context);

                _creationAddress.SetLocation(geoCoordinate, context);
            }
        }

        /// <summary>
        /// An unrecorded timestamp becomes default(DateTimeOffset), not null, because this DTO
        /// expects a value.
        /// </summary>
        public override CreatedV3 ToDto()
        {
            return new CreatedV3
            {
                Timestamp = Timestamp.Value.GetValueOrDefault(),
                User = User,
                UserId = UserId,
                System = System.GetValueOrDefault(SystemName.UNKNOWN),
                Location = _locationDto
            };
        }

        /// <summary>
        /// The coordinate and address sources are restored from the stored location.
        /// </summary>
        public override void PopulateFromDto(CreatedV3 dto, IFormUpdateContext context)
        {
            PopulateData(dto.Timestamp, dto.User, dto.UserId, dto.System, context);
            _locationDto = dto.Location;
            if (_locationDto != null)
            {
                GeoCoordinate? geoCoordinate = new GeoCoordinate?(_locationDto.ToLocationValue());
                _creationLocation.SetValue(geoCoordinate, context);
                _creationAddress.SetLocation(geoCoordinate, context);
            }
        }

        public void Activate(IFormUpdateContext context)
        {
            _creationAddress.Activate(context);
        }

        public void Deactivate()
        {
            _creationAddress.Deactivate();
        }
    }
}
