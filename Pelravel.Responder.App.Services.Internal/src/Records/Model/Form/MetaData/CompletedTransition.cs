/*
 * Records a form's completion step. Along with the base timestamp, user and system, it carries the
 * time the form was sent to CC records, the time it was acknowledged, and the on-premises and
 * cloud workflow details. These extra fields are only ever set from a DTO, and they are written
 * back out unchanged by ToDto.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData
{
    public class CompletedTransition : BaseTimestampedTransition<CompletedV3>
    {
        /// <summary>
        /// Only PopulateFromDto assigns these. A completion recorded locally leaves them null until
        /// it is reloaded.
        /// </summary>
        private DateTimeOffset? _sentToCCRecordsTimestamp;
        private DateTimeOffset? _acknowledgedTimestamp;
        private OnPremWorkflowV3? _onPremWorkflow;
        private CloudWorkflowV3? _cloudWorkflow;

        public CompletedTransition(IUser currentUser, ITimeProvider timeProvider) : base(currentUser, timeProvider)
        {
        }

        public DateTimeOffset? SentToCcRecordsTimestamp => _sentToCCRecordsTimestamp;
        public DateTimeOffset? AcknowledgedTimestamp => _acknowledgedTimestamp;
        public OnPremWorkflowV3? OnPremWorkflow => _onPremWorkflow;
        public CloudWorkflowV3? CloudWorkflow => _cloudWorkflow;

        /// <summary>
        /// The timestamp stays nullable here, so an unrecorded completion serializes with no
        /// timestamp. A missing system becomes Unknown. The user id is not written out.
        /// </summary>
        public override CompletedV3 ToDto()
        {
            return new CompletedV3
            {
                Timestamp = Timestamp.Value,
                User = User,
                System = System.GetValueOrDefault(SystemName.UNKNOWN),
                SentToCcRecordsTimestamp = SentToCcRecordsTimestamp,
                AcknowledgedTimestamp = AcknowledgedTimestamp,
                OnPremWorkflow = _onPremWorkflow,
                CloudWorkflow = _cloudWorkflow
            };
        }

        /// <summary>
        /// A null DTO leaves the current state untouched. Loading always clears the user id,
        /// because null is passed for it.
        /// </summary>
        public override void PopulateFromDto(CompletedV3 dto, IFormUpdateContext context)
        {
            if (dto != null)
            {
                PopulateData(dto.Timestamp, dto.User, null, dto.System, context);
                _sentToCCRecordsTimestamp = dto.SentToCcRecordsTimestamp;
                _acknowledgedTimestamp = dto.AcknowledgedTimestamp;
                _onPremWorkflow = dto.OnPremWorkflow;
                _cloudWorkflow = dto.CloudWorkflow;
            }
        }
    }
}
