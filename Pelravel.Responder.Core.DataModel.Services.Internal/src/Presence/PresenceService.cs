/*
 * The current user's presence in a document and the presence of the other users in it. The form
 * view models set or clear the user's own presence; it goes out with the next connection request,
 * and stays pending as an update to send until a send of that same value is confirmed. Each set or
 * clear sets the presence update task pending, on the runner of the "Presence" settings. Other
 * users' presence is pushed by the streaming gateway as a PresenceUpdateResponse; it replaces what
 * is held, as does clearing, and each change raises PresenceUpdated.
 */
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Presence;

public class PresenceService : IPresenceService
{
    private readonly object _lock = new();
    private CurrentUserPresenceInfo? _currentPresence;
    private CurrentUserPresenceInfo? _sentPresence;
    private IDocumentPresenceInfo? _documentPresenceInfo;
    private readonly PresenceUpdatePendingTask _updateTask;

    public PresenceService(ILogger<PresenceService> logger, IStreamingService streamingService,
        IPendingTaskRunnerFactory pendingTaskRunnerFactory, IOptions<PresenceSettings> settings)
    {
        streamingService.RegisterForResponse<PresenceUpdateResponse>(OnPresenceUpdateResponse);
        _updateTask = new PresenceUpdatePendingTask(logger, this, streamingService);
        pendingTaskRunnerFactory.Create(settings.Value.SendRunner).Add(_updateTask);
    }

    public event EventHandler? PresenceUpdated;

    /// <summary>
    /// Null until other users' presence is received, and after it is cleared; the presence view
    /// models check for that.
    /// </summary>
    public IDocumentPresenceInfo DocumentPresenceInfo => _documentPresenceInfo!;

    public CurrentUserPresenceInfo? GetPresenceForConnectionRequest()
    {
        lock (_lock)
        {
            return _currentPresence;
        }
    }

    /// <summary>
    /// An update is pending while the current presence differs from the last one sent; a null
    /// update tells that the user left the document.
    /// </summary>
    public bool TryGetPresenceUpdateToSend(out CurrentUserPresenceInfo? userPresence)
    {
        lock (_lock)
        {
            userPresence = _currentPresence;
            return !Nullable.Equals(_currentPresence, _sentPresence);
        }
    }

    public void SendCompleted(CurrentUserPresenceInfo? sentUserPresence)
    {
        lock (_lock)
        {
            _sentPresence = sentUserPresence;
        }
    }

    public void UpdateDocumentPresence(CurrentUserPresenceInfo info)
    {
        lock (_lock)
        {
            _currentPresence = info;
        }

        _updateTask.PresenceChanged();
    }

    public void ClearDocumentPresence()
    {
        lock (_lock)
        {
            _currentPresence = null;
            _documentPresenceInfo = null;
        }

        _updateTask.PresenceChanged();
        PresenceUpdated?.Invoke(this, EventArgs.Empty);
    }

    private Task OnPresenceUpdateResponse(PresenceUpdateResponse response, CancellationToken cancellationToken)
    {
        var users = (response.Payload.PresentUsers ?? []).Select(ToUserPresenceInfo).ToList();
        lock (_lock)
        {
            _documentPresenceInfo = new DocumentPresence(response.Payload.DocumentId, users);
        }

        PresenceUpdated?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The gateway sends a display name alone: it stands as the full name, and the first and last
    /// names stay empty. The modes map back as the connection request maps them out.
    /// </summary>
    private static IUserPresenceInfo ToUserPresenceInfo(PresentUser user)
    {
        var mode = user.DocumentMode switch
        {
            DocumentPresenceDocumentMode.Arrow => PresenceMode.Editing,
            DocumentPresenceDocumentMode.Chevron => PresenceMode.Redacting,
            DocumentPresenceDocumentMode.LeftChevron => PresenceMode.Viewing,
            _ => PresenceMode.Unknown
        };
        return new UserPresence(user.UserId, string.Empty, string.Empty, user.DisplayName, user.SectionId, user.SubSectionId, mode);
    }

    private sealed record DocumentPresence(string DocumentId, IReadOnlyList<IUserPresenceInfo>? PresenceUserInfo)
        : IDocumentPresenceInfo;

    private sealed record UserPresence(
        string UserId,
        string LastName,
        string FirstName,
        string FullName,
        string? SectionId,
        string? SubSectionId,
        PresenceMode Mode) : IUserPresenceInfo;
}
