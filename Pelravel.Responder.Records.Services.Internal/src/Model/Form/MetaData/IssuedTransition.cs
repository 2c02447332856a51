/*
 * Records and restores the issued transition of a form, adding an optional pool type and serial
 * number to the shared timestamped transition data. Record stamps the base data and then stores
 * the serial details. PopulateFromDto rebuilds the same state from a stored Issued DTO, and ToDto
 * writes it back out.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

/// <summary>
/// Both parts may be null independently, and Record copies each as it stands.
/// </summary>
public record IssuedSerialNumber
(
    string? PoolType,
    string? SerialNumber
);

public class IssuedTransition : BaseTimestampedTransition<Issued>
{
    private string? _poolType;
    private string? _serialNumber;

    public IssuedTransition
    (
        IUser currentUser,
        ITimeProvider timeProvider
    ) : base
    (
        currentUser,
        timeProvider
    )
    {
    }

    public override Issued ToDto() =>
        new()
        {
            System = SystemName,
            User = User,
            Timestamp = Timestamp.Value,
            PoolType = _poolType,
            SerialNumber = _serialNumber,
        };

    public void Record
    (
        IFormUpdateContext context,
        DateTimeOffset? timestamp = null,
        IssuedSerialNumber? issuedSerialNumber = null
    )
    {
        // If no serial details are passed, both fields are set to null, so a repeat Record drops
        // any earlier pool type and serial number.
        base.Record(context, timestamp);
        _poolType = issuedSerialNumber?.PoolType;
        _serialNumber = issuedSerialNumber?.SerialNumber;
    }

    public override void PopulateFromDto(Issued? dto, IFormUpdateContext context)
    {
        // A null DTO leaves the transition unchanged, so it keeps whatever state it already holds.
        if (dto == null) return;

        PopulateData(dto.Timestamp, dto.User, dto.System, context);
        _poolType = dto.PoolType;
        _serialNumber = dto.SerialNumber;
    }
}
