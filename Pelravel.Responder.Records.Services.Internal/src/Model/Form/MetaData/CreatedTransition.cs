/*
 * Records when and where a form was created and exposes the creation location and a looked-up
 * address as value sources. Record stamps the transition through the base class. If the form
 * context knows a last location, Record keeps its DTO form and pushes the coordinate into both
 * sources; PopulateFromDto does the same from a loaded Created DTO. ToDto writes timestamp, user,
 * system and the kept location back out. Activate and Deactivate pass straight to the address
 * source, which looks addresses up only while active.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.WhatThreeWords;
using Pelravel.Responder.Records.Services.Internal.Model.Form.ValueSource;
using Pelravel.Responder.Records.Services.Internal.Util;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public class CreatedTransition : BaseTimestampedTransition<Created>
{
    private readonly IFormContext _formContext;

    /// <summary>
    /// Kept alongside the value sources so ToDto can write the location back as it was recorded or
    /// loaded; stays null when no location was known.
    /// </summary>
    private CreatedLocation? _locationDto;
    private readonly FormVariableValueSource<GeoCoordinate?> _creationLocation = new(DataType.Geolocation,
        LiteralFormatter.PrintLocationValue);

    private readonly LookupAddressValueSource _creationAddress;

    public CreatedTransition(IUser currentUser, IFormInternal form, IFormContext formContext, bool usesLookupBoundaries,
        ITimeProvider timeProvider) : base(currentUser, timeProvider)
    {
        _formContext = formContext;
        _creationAddress = new LookupAddressValueSource(form, formContext, usesLookupBoundaries);
    }

    public IValueSource<GeoCoordinate?> CreationLocationValueSource => _creationLocation;
    public IValueSource<AddressValue?>  CreationAddressValueSource  => _creationAddress;

    public override void Record(IFormUpdateContext context, DateTimeOffset? timestamp = null)
    {
        base.Record(context, timestamp);

        // With no last known location nothing is set, so both sources keep whatever they already
        // held.
        if (_formContext.GetLastKnownLocationValue() is { } location)
        {
            _locationDto = location.ToCreationLocation();
            var geoCoordinate = location.GeoCoordinate;
            _creationLocation.SetValue(geoCoordinate, context);
            // Setting the address source's location replaces its value with one built from the
            // coordinate and marks that coordinate for a later lookup.
            _creationAddress.SetLocation(geoCoordinate, context);
        }
    }

    public override Created ToDto()
    {
        return new Created
        {
            Timestamp = Timestamp.Value,
            User = User,
            System = SystemName,
            Location = _locationDto
        };
    }

    public override void PopulateFromDto(Created dto, IFormUpdateContext context)
    {
        // A null DTO leaves every field as it was.
        if (dto == null) return;

        PopulateData(dto.Timestamp, dto.User, dto.System, context);
        _locationDto = dto.Location;
        if (_locationDto != null)
        {
            var location = _locationDto.ToLocationValue();
            _creationLocation.SetValue(location, context);
            _creationAddress.SetLocation(location, context);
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
