/*
 * Holds one alert's header fields and subject collection. The fields are filled from server
 * responses and can be read from any thread. UpdateFromDto runs the copy through Update, which
 * holds Lock while fields and subjects are written with a fresh BoloUpdateContext. Update releases
 * the lock before it runs the context's post-update actions, among them ContentsChanged. Getters
 * and MatchesFilter take the same Lock, so no single read sees a half-applied update. The Bolo is
 * passed as both parent and root of its subject collection.
 */
using System;
using System.Threading;
using MoreLinq.Extensions;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Internal.Bolo.Dtos;
using Pelravel.Responder.App.Services.Internal.Bolo.Extensions;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public class Bolo : IBoloInternal
{
    /// <summary>
    /// Guards all fields; methods ending in Unsafe expect the caller to already hold it.
    /// </summary>
    public Lock Lock { get; } =  new ();
    private readonly BoloSubjects _subjects;
    /// <summary>
    /// Taken from the AnnotatedBolo wrapper, so it changes even when the response has no Data.
    /// </summary>
    private string _etag;
    private string _boloRef;
    private string _agencyId;
    private DateTimeOffset? _createdDateTime;
    private DateTimeOffset? _updatedDateTime;
    private string _createdByUserId;
    private string _updatedByUserId;
    private string _title;
    private string _narrative;
    private BoloPriority _priority;
    private BoloStatus _status;
    private DateTimeOffset? _startDateTime;
    private DateTimeOffset? _expirationDateTime;
    private string _id;
    
    /// <summary>
    /// Passed to the context's FireEventPostUpdate inside the lock rather than invoked there.
    /// </summary>
    public event EventHandler? ContentsChanged;

    public Bolo(string id, IEvidenceService evidenceService)
    {
        _id = id;
        _subjects = new BoloSubjects(this, this, evidenceService);
    }

    public string ETag
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _etag;
        }
    }
    public string Id
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _id;
        }
    }

    public string BoloRef
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _boloRef;
        }
    }

    public string AgencyId
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _agencyId;
        }
    }

    public DateTimeOffset? CreatedDateTime
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _createdDateTime;
        }
    }

    public DateTimeOffset? UpdatedDateTime
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _updatedDateTime;
        }
    }

    public string CreatedByUserId
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _createdByUserId;
        }
    }

    public string UpdatedByUserId
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _updatedByUserId;
        }
    }

    public string Title
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _title;
        }
    }

    public string Narrative
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _narrative;
        }
    }

    public BoloPriority Priority
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _priority;
        }
    }

    public BoloStatus Status
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _status;
        }
    }

    public DateTimeOffset? StartDateTime
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _startDateTime;
        }
    }

    public DateTimeOffset? ExpirationDateTime
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _expirationDateTime;
        }
    }

    public IBoloSubjects Subjects
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _subjects;
        }
    }

    public void UpdateFromDto(AnnotatedBolo dto)
    {
        Update(context =>
        {
            _etag = dto.ETag;
            UpdateValues(dto.Dto, context);

            context.FireEventPostUpdate(ContentsChanged, this);
        });
    }

    /// <summary>
    /// Caller must hold Lock. Header fields are always overwritten, even with null. Title,
    /// narrative, priority, status, dates and subjects change only when Data is present, so a
    /// response without Data keeps their previous values.
    /// </summary>
    private void UpdateValues(BoloResponse dto, IBoloUpdateContext context)
    {
        _boloRef = dto.BoloRefNumber;
        _agencyId = dto.AgencyId;
        _createdDateTime = dto.CreatedTimestamp;
        _updatedDateTime = dto.UpdatedTimestamp;
        _createdByUserId = dto.CreatedBy;
        _updatedByUserId = dto.UpdatedBy;

        if (dto.Data is { } data)
        {
           _title = data.Title;
           _narrative = data.Narrative;
           _priority = data.Priority.ToBoloPriority();
           _status = data.Status.ToBoloStatus();
           _startDateTime = data.StartTimestamp;
           _expirationDateTime = data.ExpirationTimestamp;
           _subjects.UpdateFromDtos(context, data.Subjects);
        }
    }

    /// <summary>
    /// One context per update. The lock covers only the delegate, and RunPostUpdateActions is
    /// called after the using block, so registered actions run without Lock held. If the delegate
    /// throws, the lock is still released but no registered action runs.
    /// </summary>
    private void Update(Action<IBoloUpdateContext> update)
    {
        var context = new BoloUpdateContext();
        using (var locked = Lock.EnterScope())
        {
            update(context);
        }
        context.RunPostUpdateActions();
    }

    /// <summary>
    /// An empty filter matches every Bolo. Otherwise the status test and the text test must both
    /// pass, and each passes by itself when its part of the filter is unset. Example: a filter with
    /// only a status matches any Bolo with that status, whatever its text.
    /// </summary>
    public bool MatchesFilter(BoloFilter filter)
    {
        using var locked = Lock.EnterScope();
        if(filter.IsEmpty) return true;

        return MatchesFilterStatusUnsafe(filter)
               && MatchesFilterTextUnsafe(filter);
    }

    private bool MatchesFilterStatusUnsafe(BoloFilter filter)
    {
        return !filter.HasStatus || filter.Status == _status;
    }

    /// <summary>
    /// Searches the title, narrative, reference and the enum names of priority and status, then
    /// falls back to the subjects. Subjects are reached only when HasText is true, and this Bolo's
    /// Lock is still held then.
    /// </summary>
    private bool MatchesFilterTextUnsafe(BoloFilter filter)
    {
        return  !filter.HasText || 
                FilterUtil.ContainsAnyFilterText(filter.Text,
                    _title,
                    _narrative,
                    _boloRef,
                    _priority.ToString(),
                    _status.ToString())
                || _subjects.MatchesFilter(filter);
    }
}
