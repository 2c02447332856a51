/*
 * Records when, by whom and through which system a form was issued, along with an optional pool
 * type and serial number, and converts this to and from IssuedV3. Local recording calls the base
 * Record and then overwrites both serial fields. Recording without a serial number therefore
 * clears any earlier one.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;

public class IssuedTransition : BaseTimestampedTransition<IssuedV3>
{
	private string? _poolType;
	private string? _serialNumber;

	public IssuedTransition(IUser currentUser, ITimeProvider timeProvider) : base(currentUser, timeProvider)
	{
	}

	public override IssuedV3 ToDto()
		=> new()
		   {
			   System = System,
			   User = User,
			   Timestamp = Timestamp.Value,
			   PoolType = _poolType,
			   SerialNumber = _serialNumber
		   };
	
	public void Record(IFormUpdateContext context, DateTimeOffset? timestamp = null, IssuedSerialNumber? issuedSerialNumber = null)
	{
		base.Record(context, timestamp);
		_poolType     = issuedSerialNumber?.PoolType;
		_serialNumber = issuedSerialNumber?.SerialNumber;
	}

	public override void PopulateFromDto(IssuedV3 dto, IFormUpdateContext context)
	{
		// A null section leaves the timestamp, user and serial data unchanged.
		if (dto is null) return;
		// IssuedV3 carries no user id, so null is passed for it.
		PopulateData(dto.Timestamp, dto.User, null, dto.System, context);
		_poolType     = dto.PoolType;
		_serialNumber = dto.SerialNumber;
	}
}
