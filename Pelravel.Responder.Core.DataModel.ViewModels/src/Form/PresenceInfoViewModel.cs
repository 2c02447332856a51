/*
 * Tracks which users are present in one form element (a whole document, a section or a list item),
 * and lets the current user announce or clear their own presence. It subscribes to the shared
 * presence service's update event at construction, so Destroy must be called to unsubscribe. Each
 * update is marshalled onto the UI dispatcher. There the service's current document presence is
 * filtered down to the users relevant to this element and published through Presence and
 * HasPresence.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public class PresenceInfoViewModel : BaseViewModel, IDestructible
{
    private readonly IPresenceService _presenceService;
    private readonly Infrastructure.ViewModels.Context.IUiContext _uiContext;
    private readonly PresenceFormElement _presenceDocumentInfo;

    private IReadOnlyList<IUserPresenceInfo> _presence;

    public PresenceInfoViewModel(IFormViewModelContext context, PresenceFormElement presenceDocumentInfo)
    {
        _presenceService = context.PresenceService;
        _uiContext = context.UiContext;
        _presenceDocumentInfo = presenceDocumentInfo;

        _presenceService.PresenceUpdated += PresenceServiceOnPresenceUpdated;

        UpdateUserPresenceInfo();
    }

    public PresenceFormElement PresenceDocumentInfo => _presenceDocumentInfo;

    public IReadOnlyList<IUserPresenceInfo> Presence
    {
        get => _presence;
        private set
        {
            // HasPresence is derived from Presence, so its change is raised only when the list
            // itself changed.
            if (SetProperty(ref _presence, value))
            {
                RaisePropertyChanged(nameof(HasPresence));
            }
        }
    }
    public bool HasPresence => Presence?.Count > 0;

    public void SendPresenceInfo(PresenceMode mode)
    {
        _presenceService.UpdateDocumentPresence(new CurrentUserPresenceInfo(mode, _presenceDocumentInfo.DocumentId, _presenceDocumentInfo.SectionLabel,
            _presenceDocumentInfo.ListItemId));
    }

    public void ClearPresenceInfo()
    {
        _presenceService.ClearDocumentPresence();
    }

    private void PresenceServiceOnPresenceUpdated(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateUserPresenceInfo);
    }

    private void UpdateUserPresenceInfo()
    {
        var docPresence = _presenceService.DocumentPresenceInfo;
        // When the service holds no presence, or holds it for another document, the list is
        // emptied rather than left stale.
        Presence = docPresence is not null && Equals(docPresence.DocumentId, _presenceDocumentInfo.DocumentId)
            ? docPresence.PresenceUserInfo.Where(IsPresenceRelevant).ToList()
            : [];
    }

    private bool IsPresenceRelevant(IUserPresenceInfo userPresenceInfo)
    {
        return _presenceDocumentInfo.IsDocumentLevelPresence || IsPresenceEqual(userPresenceInfo);
    }

    private bool IsPresenceEqual(IUserPresenceInfo userPresenceInfo)
    {
        // A user matches when their SectionId equals either the section name or the label. If the
        // element has a ListItemId, their SubSectionId must also equal it. For example, an element
        // with SectionName "a" and no item matches a user in section "a", sub-section "x".
        var sectionInfoEqual = Equals(_presenceDocumentInfo.SectionName, userPresenceInfo.SectionId) ||
                               Equals(_presenceDocumentInfo.SectionLabel, userPresenceInfo.SectionId);
        var listItemInfoEqual = _presenceDocumentInfo.ListItemId is null ||
                                Equals(_presenceDocumentInfo.ListItemId, userPresenceInfo.SubSectionId);

        return sectionInfoEqual && listItemInfoEqual;
    }

    public void Destroy()
    {
        _presenceService.PresenceUpdated -= PresenceServiceOnPresenceUpdated;
    }
}
