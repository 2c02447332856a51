/*
 * Base for a form lifecycle step that records when it happened, who did it, and from which system.
 * Record stamps the step from the current user and time, and reports a state change to the update
 * context. PopulateData restores the same fields from stored data. Subclasses map these fields to
 * and from their own DTO type T. The timestamp is held in a value source, so form variables can
 * read it.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData
{
    public abstract class BaseTimestampedTransition<T>
    {
        private readonly IUser _currentUser;
        private readonly ITimeProvider _timeProvider;

        private string? _user;
        private string? _userId;
        private SystemName? _system;

        /// <summary>
        /// A step counts as done exactly when this value is non-null. See IsRecorded.
        /// </summary>
        private readonly FormVariableValueSource<DateTimeOffset?> _timestamp = new(DataType.Timestamp, LiteralFormatter.PrintTimestamp);

        protected BaseTimestampedTransition(IUser currentUser, ITimeProvider timeProvider)
        {
            _currentUser = currentUser;
            _timeProvider = timeProvider;
        }

        protected string? User => _user;
        protected string? UserId => _userId;

        public SystemName? System => _system;
        public IValueSource<DateTimeOffset?> Timestamp => _timestamp;

        public abstract T ToDto();

        public abstract void PopulateFromDto(T dto, IFormUpdateContext context);

        /// <summary>
        /// If no timestamp is passed, the provider's local current time is used. The system is
        /// always set to CCResponder, and the user comes from the current identity.
        /// </summary>
        public virtual void Record(IFormUpdateContext context, DateTimeOffset? timestamp = null)
        {
            _timestamp.SetValue(timestamp ?? _timeProvider.GetLocalNow(), context);
            _system = SystemName.CCResponder;
            _user = _currentUser.Username;
            _userId = _currentUser.Id;

            // Recording must notify the context. Without this call the change of lifecycle state
            // would not be reported as a state change.
            context.RecordStateChange();
        }

        /// <summary>
        /// A step loaded from data with a null timestamp counts as not recorded.
        /// </summary>
        public bool IsRecorded()
        {
            return _timestamp.Value != null;
        }

        /// <summary>
        /// Unlike Record, this writes the stored values as they are, nulls included, and raises no
        /// state change.
        /// </summary>
        protected void PopulateData(DateTimeOffset? timestamp, string? user, string? userId, SystemName? systemName, IFormUpdateContext context)
        {
            _system = systemName;
            _user = user;
            _userId = userId;
            _timestamp.SetValue(timestamp, context);
        }
    }
}
