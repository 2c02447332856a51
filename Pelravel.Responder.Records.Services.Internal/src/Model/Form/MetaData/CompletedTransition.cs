/*
 * Holds the completion transition of a form: the base user, system and timestamp, plus two more
 * timestamps and an OnPremWorkflow value. ToDto copies all six values into a Completed DTO.
 * PopulateFromDto copies them back, sending the base values through PopulateData so the timestamp
 * change is announced via the context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public class CompletedTransition : BaseTimestampedTransition<Completed>
{
    /// <summary>
    /// These three fields are set only by PopulateFromDto; the inherited Record leaves them
    /// unchanged.
    /// </summary>
    private DateTimeOffset? _sentToCCRecordsTimestamp;
    private DateTimeOffset? _acknowledgedTimestamp;
    private OnPremWorkflow? _onPremWorkflow;

    public CompletedTransition(IUser currentUser, ITimeProvider timeProvider) : base(currentUser, timeProvider)
    {
    }

    public DateTimeOffset? SentToCcRecordsTimestamp => _sentToCCRecordsTimestamp;

    public DateTimeOffset? AcknowledgedTimestamp => _acknowledgedTimestamp;

    public OnPremWorkflow? OnPremWorkflow => _onPremWorkflow;

    public override Completed ToDto()
    {
        // Timestamp.Value is null while unrecorded, so such a DTO carries a null Timestamp. It can
        // still carry a user and system name from an earlier population.
        return new Completed
        {
            Timestamp = Timestamp.Value,
            User = User,
            System = SystemName,
            SentToCcRecordsTimestamp = SentToCcRecordsTimestamp,
            AcknowledgedTimestamp = AcknowledgedTimestamp,
            OnPremWorkflow = _onPremWorkflow
        };
    }

    public override void PopulateFromDto(Completed dto, IFormUpdateContext context)
    {
        // A null DTO leaves every value as it was, including the timestamp, and fires no change.
        if (dto != null)
        {
            PopulateData(dto.Timestamp, dto.User, dto.System, context);
            _sentToCCRecordsTimestamp = dto.SentToCcRecordsTimestamp;
            _acknowledgedTimestamp = dto.AcknowledgedTimestamp;
            _onPremWorkflow = dto.OnPremWorkflow;
        }
    }
}
