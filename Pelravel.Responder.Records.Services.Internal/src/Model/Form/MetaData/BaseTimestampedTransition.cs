/*
 * Records one timestamped transition of a form: who made it, from which system, and when. The time
 * sits in a change-notifying value source, so form expressions can read it and react to it. Record
 * stamps the current user, the Responder system name, and either the given time or the time
 * provider's local now, then reports a state change to the update context. PopulateData restores
 * the same three values from stored data without reporting a state change. Subclasses map these
 * values to and from their own DTO type.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Internal.Model.Form.ValueSource;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public abstract class BaseTimestampedTransition<T>
{
    private readonly IUser _currentUser;
    private readonly ITimeProvider _timeProvider;
    
    private string? _user;
    private SystemName? _systemName;

    /// <summary>
    /// Starts as null, so IsRecorded stays false until Record or PopulateData supplies a non-null
    /// time.
    /// </summary>
    private readonly FormVariableValueSource<DateTimeOffset?> _timestamp = new(DataType.Timestamp, LiteralFormatter.PrintTimestamp);
    
    protected BaseTimestampedTransition(IUser currentUser, ITimeProvider timeProvider)
    {
        _currentUser = currentUser;
        _timeProvider = timeProvider;
    }

    protected string? User => _user;

    public SystemName? SystemName => _systemName;

    public IValueSource<DateTimeOffset?> Timestamp => _timestamp;

    /// <summary>
    /// A null timestamp means "now" from the time provider, not "unrecorded". Only the timestamp
    /// goes through the value source and notifies listeners via the context; user and system name
    /// are plain fields that fire nothing.
    /// </summary>
    public virtual void Record(IFormUpdateContext context, DateTimeOffset? timestamp = null)
    {
        _timestamp.SetValue(timestamp ?? _timeProvider.GetLocalNow(), context);
        _systemName = global::Pelravel.Responder.Core.GatewayClients.Generated.Records.SystemName.Responder;
        _user = _currentUser.Username;
        context.RecordStateChange();
    }

    /// <summary>
    /// Depends only on the timestamp, so a user or system name set without a time still counts as
    /// not recorded.
    /// </summary>
    public bool IsRecorded()
    {
        return _timestamp.Value != null;   
    }

    public abstract T ToDto();
    public abstract void PopulateFromDto(T dto, IFormUpdateContext context);

    /// <summary>
    /// Unlike Record, this reports no state change. The plain fields are assigned before SetValue,
    /// so listeners fired by the timestamp change already see the new user and system name.
    /// </summary>
    protected void PopulateData(DateTimeOffset? timestamp, string? user, SystemName? systemName,
        IFormUpdateContext context)
    {
        _systemName = systemName;
        _user = user;
        _timestamp.SetValue(timestamp, context);
    }
}
