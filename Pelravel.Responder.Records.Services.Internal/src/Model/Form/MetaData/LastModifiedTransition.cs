/*
 * Tracks the last change to a form: the user, system, device, app install and time. Record stamps
 * a new local change through the base class and reads the identifiers from the form context. It
 * clears the client-sent and server-received timestamps, which are set only when state is loaded
 * from a LastModified DTO. ToDto writes those two timestamps only when they are present, and
 * IsReceivedByServer reports whether a server receipt time was loaded.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public class LastModifiedTransition : BaseTimestampedTransition<LastModified>
{
    /// <summary>
    /// Supplies the device and app install identifiers, which are read again on every Record.
    /// </summary>
    private readonly IFormContext _formContext;
    private string? _deviceId;
    private string? _appInstallId;
    private DateTimeOffset? _clientSentTimestamp;
    private DateTimeOffset? _serverReceivedTimestamp;
    
    public LastModifiedTransition(IUser currentUser, IFormContext formContext, ITimeProvider timeProvider) : base(currentUser, timeProvider)
    {
        _formContext = formContext;
    }

    public override void Record(IFormUpdateContext context, DateTimeOffset? timestamp = null)
    {
        base.Record(context, timestamp);
        _deviceId = _formContext.GetDeviceId();
        _appInstallId = _formContext.GetAppInstallId();
        // Cleared so a new local change does not carry send or receipt times from earlier state.
        // As a result, IsReceivedByServer is false until a DTO with a server time is loaded.
        _clientSentTimestamp = default;
        _serverReceivedTimestamp = default;
    }

    public override LastModified ToDto()
    {
        // SystemName and Timestamp are forced non-null here, so ToDto expects Record or
        // PopulateFromDto to have run first.
        var dto = new LastModified()
        {
            System = SystemName!.Value,
            DeviceId = _deviceId,
            AppInstallId = _appInstallId,
            User = User,
            LastModifiedTimestamp = Timestamp.Value!.Value
        };

        // Each optional timestamp is assigned only when known, so the DTO property keeps its
        // initial value otherwise.
        if (_clientSentTimestamp != null)
        {
            dto.ClientSentTimestamp = _clientSentTimestamp.Value;
        }

        if (_serverReceivedTimestamp != null)
        {
            dto.ServerReceivedTimestamp = _serverReceivedTimestamp.Value;
        }

        return dto;
    }

    public override void PopulateFromDto(LastModified dto, IFormUpdateContext context)
    {
        PopulateData(dto.LastModifiedTimestamp, dto.User, dto.System, context);
        _deviceId = dto.DeviceId;
        _appInstallId = dto.AppInstallId;
        // Both timestamps are taken from the DTO as they stand; a null value clears them.
        _clientSentTimestamp = dto.ClientSentTimestamp;
        _serverReceivedTimestamp = dto.ServerReceivedTimestamp;
    }

    public bool IsReceivedByServer => _serverReceivedTimestamp.HasValue;
}
