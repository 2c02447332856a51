/*
 * Tracks the last change to a form: time, user, system, device, app install, and the client-sent
 * and server-received stamps. A local Record stamps the current device identity and clears both
 * delivery stamps, so IsReceivedByServer turns false as soon as the form is edited on the device.
 * PopulateFromDto restores all of these fields from the server's copy.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;

public class LastModifiedTransition : BaseTimestampedTransition<LastModifiedV3>
{
	private readonly IFormContext         _formContext;
	private          string?              _deviceId;
	private          string?              _appInstallId;
	private          DateTimeOffset?      _clientSentTimestamp;
	private          DateTimeOffset?      _serverReceivedTimestamp;

	public LastModifiedTransition(IUser currentUser, IFormContext formContext) : base(currentUser, formContext.TimeProvider)
	{
		_formContext = formContext;
	}

	/// <summary>
	/// The device and install ids are read again on every record, so they always name the device
	/// that made the latest change.
	/// </summary>
	public override void Record(IFormUpdateContext context,
								DateTimeOffset?    timestamp = null)
	{
		base.Record(context, timestamp);
		_deviceId = _formContext.FormMetadataProvider.GetDeviceId();
		_appInstallId = _formContext.FormMetadataProvider.GetAppInstallId();
		// The delivery stamps describe an earlier version, so they are dropped for this new local
		// change.
		_clientSentTimestamp = null;
		_serverReceivedTimestamp = null;
	}

	public override LastModifiedV3 ToDto()
	{
		var dto = new LastModifiedV3
			{
				System = System ?? SystemName.CCResponder,
				DeviceId = _deviceId,
				AppInstallId = _appInstallId,
				User = User,
				UserId = UserId,
				LastModifiedTimestamp = Timestamp.Value.GetValueOrDefault()
			};

		// The delivery stamps are written only when present, leaving the DTO's own defaults
		// otherwise.
		if (_clientSentTimestamp.HasValue)
			dto.ClientSentTimestamp = _clientSentTimestamp.Value;
		if (_serverReceivedTimestamp.HasValue)
			dto.ServerReceivedTimestamp = _serverReceivedTimestamp.Value;

		return dto;
	}
	
	/// <summary>
	/// Replaces every field, including the delivery stamps, so a copy that carries
	/// ServerReceivedTimestamp marks this version as held by the server.
	/// </summary>
	public override void PopulateFromDto(LastModifiedV3 dto, IFormUpdateContext context)
	{
		PopulateData(dto.LastModifiedTimestamp, dto.User, dto.UserId, dto.System, context);
		_deviceId = dto.DeviceId;
		_appInstallId = dto.AppInstallId;
		_clientSentTimestamp = dto.ClientSentTimestamp;
		_serverReceivedTimestamp = dto.ServerReceivedTimestamp;
	}

	public bool IsReceivedByServer => _serverReceivedTimestamp.HasValue;
}
