/*
 * Shows the records a note links to as a live, sorted and optionally grouped list of link view
 * models, and lets the user open a link or add a new one. Navigation hands the view model a note
 * and a parent region name; the note's link set is then watched, and every change is marshalled
 * through the dispatch service and merged into the list by case number. The collection view sorts
 * by SortOrder and then by case number, and groups by pending state only while at least one link
 * is pending. Choosing a link acts differently for incidents and complaints. Destroy undoes the
 * event hook and destroys every link view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;

public class ViewLinkedRecordsViewModel: BaseLinkedRecordViewModel
{
    private readonly IIncidentRecordsService _incidentRecordsService;
    /// <summary>
    /// Keyed on CaseNumber, so each linked record appears once and RefreshLinks can match existing
    /// view models to model links by that key.
    /// </summary>
    private readonly OrderedObservableCollection<NoteLinkViewModel> _noteLinks;
    private readonly ICollectionView _noteLinksCollectionView;
    
    private ActionCommandBase _closeDialogCommand;
    private ActionCommandBase _addLinkCommand;
    private string _parentRegion;

    public ViewLinkedRecordsViewModel(ILogger<ViewLinkedRecordsViewModel> logger, IUiContext uiContext, IIncidentRecordsService incidentRecordsService)
        : base(logger, uiContext)
    {
        _incidentRecordsService = incidentRecordsService;
        Title = string.Format(Resources.Notes_RecordLinkTitle, _incidentRecordsService.IncidentRecordFormLabel);
        
        // Get a notes links view
        this._noteLinks = new OrderedObservableCollection<NoteLinkViewModel>(x => x.CaseNumber);
        this._noteLinksCollectionView = _uiContext.CollectionViewManager.GetDefaultView(_noteLinks);
        // Live sorting and grouping let the view re-sort and regroup when SortOrder, CaseNumber or
        // PendingLinkState change on an existing item, not only when items are added or removed.
        _noteLinksCollectionView.IsLiveSorting = true;
        _noteLinksCollectionView.IsLiveGrouping = true;
        // SortOrder is the primary key and CaseNumber breaks ties: links with SortOrder 0 come
        // before links with SortOrder 1, and within each SortOrder they are ordered by case
        // number.
        _noteLinksCollectionView.SortDescriptions.Add(new SortDescription(propertyName: nameof(NoteLinkViewModel.SortOrder), sortDirection: SortDirection.Ascending));
        _noteLinksCollectionView.SortDescriptions.Add(new SortDescription(propertyName: nameof(NoteLinkViewModel.CaseNumber), sortDirection: SortDirection.Ascending));
    }

    private INote _note;
    /// <summary>
    /// Reads _note without a null check, so it expects OnNavigatedTo to have set a note first; the
    /// note chooses between the single-note and collection wording, and the incident form label
    /// fills the placeholder.
    /// </summary>
    public string EmptyLabel => string.Format(_note.ChooseNote(Resources.Records_NoLinks, Resources.Records_NoLinksCollection),_incidentRecordsService.IncidentRecordFormLabel);
    public ObservableCollection<NoteLinkViewModel> NoteLinks => _noteLinks;

    /// <summary>
    /// Created lazily on first read and cached in _chooseRecordCommand; the command can only run
    /// for a non-null link whose CanEdit is true.
    /// </summary>
    public LoggingActionCommand<NoteLinkViewModel> ChooseRecordCommand => _chooseRecordCommand ??= CreateCommand<NoteLinkViewModel>(UserAction.LinkedRecordEnter, ChooseLink, CanChooseLink).WithAdditionalScopes(s => s.Note(_note));

    private static bool CanChooseLink(NoteLinkViewModel link) => link != null && link.CanEdit;
    
    public ICommand CloseDialogCommand => _closeDialogCommand ??=CreateCommand(UserAction.CloseWindowCancel, CloseDialog).WithAdditionalScopes(s => s.Note(_note));
    public ICommand AddLinkCommand => _addLinkCommand ??= CreateCommand(UserAction.NoteLinkedRecordAdd, AddLink).WithAdditionalScopes(s => s.Note(_note));
    
    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // The parent region is kept so later navigation (expanded form view, add link) can target
        // the region that opened this dialog.
        _parentRegion = p.Get<string>("ParentRegion"); 
        
        // Unhooking the previous note before replacing it stops a reused view model from still
        // refreshing on updates from a note it no longer shows.
        UnHookNote();
        _note = p.Get<INote>("Note");
        HookNote();

        RefreshLinks();
    }

    private void LinksOnUpdated(object sender, EventArgs e)
    {
        // The link set's Updated event is not handled in place; RefreshLinks is queued on the
        // dispatch service so the bound collection and view are only changed there.
        _uiContext.DispatchService.InvokeAsync(RefreshLinks);
    }

    private void RefreshLinks()
    {
        var noteLinks = _note.Links.Values.ToList();

        // Model links are matched to view models by CaseNumber, with the create, update and
        // destroy callbacks below; a link with a new case number gets a new view model and an
        // existing one is refreshed in place.
        _noteLinks.CreateUpdateRemove(noteLinks, x => x.CaseNumber,
            CreateNoteLinkViewModel, UpdateNoteLinkViewModel, DestroyNoteLinkViewModel);

        RefreshGroupDescriptions();
    }

    private void RefreshGroupDescriptions()
    {
        // Grouping is added only while some link has a non-default (zero-valued) PendingLinkState,
        // so a list with nothing pending is shown flat.
        if(_noteLinks.Any(x => x.PendingLinkState != default))
        {
            var groupByPendingState = new PropertyGroupDescription(propertyName: nameof(NoteLinkViewModel.PendingLinkState));
            // The check keeps the single group description from being added again on every
            // refresh.
            if(!_noteLinksCollectionView.GroupDescriptions.Any())
                
                _noteLinksCollectionView.GroupDescriptions.Add(groupByPendingState);
        }
        else 
        {
            if(_noteLinksCollectionView.GroupDescriptions.Any())
                _noteLinksCollectionView.GroupDescriptions.Clear();
        }
    }

    /// <summary>
    /// The command callback has to return void, so any exception after an await here is not
    /// returned to a caller.
    /// </summary>
    private async void ChooseLink(NoteLinkViewModel link)
    {
        if (link != null)
        {
            // Only incident and complaint kinds are handled; for any other kind, choosing a link
            // does nothing.
            switch(_incidentRecordsService.FormIncidentInfo.IncidentKind)
            {
            case IncidentKind.FullTimelineForm:
                // Incidents edit a copy of the link together with the note, so the shown view
                // model is not changed directly while it is being edited.
                await _uiContext.NavigateEditLinkedRecordAsync(link.Copy(), _note);
                break;
                
            case IncidentKind.LightweightEvidencePlaceholder:
                // For complaints the linked record's form is opened in the parent region and the
                // dialog is closed after that navigation finishes; record is null when the link
                // has no editable record.
                IForm record = link.EditableIncidentRecord?.Form; 
                await _uiContext.NavigationService.NavigateFormExpandedViewAsync(record, _parentRegion);
                CloseDialog();
                break;
            }
        }
    }

    private void CloseDialog()
    {
        _uiContext.DialogService.CloseWizard();
    }

    private void AddLink()
    {
        _uiContext.NavigateLinkToRecordAsync(_note, _parentRegion);
    }

    private NoteLinkViewModel CreateNoteLinkViewModel(INoteLink link)
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteLinkViewModel, INoteLink>(link);
    }

    /// <summary>
    /// Keeps the existing view model instance and passes the new model link to it, so a link whose
    /// case number is unchanged keeps its place in the view.
    /// </summary>
    private static void UpdateNoteLinkViewModel(INoteLink link, NoteLinkViewModel vm)
    {
        vm.RefreshLink(link);
    }

    private void UnHookNote()
    {
        if(_note?.Links != null)
        {
            _note.Links.Updated -= LinksOnUpdated;
        }
    }

    private void HookNote()
    {
        if(_note?.Links != null)
        {
            _note.Links.Updated += LinksOnUpdated;
        }
    }
    
    private static void DestroyNoteLinkViewModel(NoteLinkViewModel link)
    {
        link.Destroy();
    }

    private void DestroyNoteLinks()
    {
        // Every link view model is destroyed before the collection view itself is destroyed.
        NoteLinks?.ForEach(DestroyNoteLinkViewModel);
        _noteLinksCollectionView?.Destroy();
    }

    public override void Destroy()
    {
        base.Destroy();
        // Unhooking before the links are destroyed stops a late Updated event from queuing a
        // refresh over view models that are being torn down.
        UnHookNote();
        DestroyNoteLinks();
    }

    private LoggingActionCommand<NoteLinkViewModel> _chooseRecordCommand;
}
