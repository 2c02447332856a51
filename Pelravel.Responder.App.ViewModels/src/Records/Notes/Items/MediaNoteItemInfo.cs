/*
 * Backs an information panel for one media note item: a list of display fields, an editable
 * description and a command to navigate to the parent note. Initialize must supply the item before
 * IsOpen or any other member that touches it is used. Evidence and parent note events are only
 * subscribed while IsOpen is true. Opening builds a new sync status field, refreshes the fields
 * and description and re-evaluates the navigation command; closing detaches everything and
 * destroys that field. Evidence events queue their refresh through the dispatch service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Messages;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Properties_Resources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class MediaNoteItemInfo : BaseViewModel, IDestructible, IParameterizedViewModel<IMediaNoteItem>
{
    readonly IUiContext _uiContext;

    IMediaNoteItem _media;
    readonly IFeatureService _featureService;

    DisplayFieldCollection _fields;
    SyncStatusField _syncStatusField;

    readonly IRegion _mainRegion;
    readonly IRegion _workspaceRegion;
    bool _isOpen;

    #region Commands

    AsyncActionCommand _goToNoteCommand;


    public AsyncActionCommand GoToNoteCommand => _goToNoteCommand ??= new AsyncActionCommand(GoToNoteAsync, CanGoToNote);

    #endregion

    public MediaNoteItemInfo(IUiContext uiContext, IFeatureService featureService)
    {
        _uiContext = uiContext;
        _featureService = featureService;

        // Either region is null when no region of that name is registered, and CanGoToNote
        // tolerates this through null-conditional access.
        _mainRegion = TryGetRegion("MainRegion");
        _workspaceRegion = TryGetRegion("WorkspaceRegion");
    }

    public void Initialize(IMediaNoteItem model)
    {
        _media = model;
    }

    public bool IsOpen
    {
        get => _isOpen;
        set
        {
            if (SetProperty(ref _isOpen, value))
            {
                OnIsOpenChanged();
            }
        }
    }

    bool _isDescriptionAvailable;

    public bool IsDescriptionAvailable
    {
        get => _isDescriptionAvailable; 
        set
        {
            if (SetProperty(ref _isDescriptionAvailable, value))
            {
                RaisePropertyChanged(nameof(IsEditingAllowed));
            }
        }
    }

    /// <summary>
    /// Editing needs both the evidence description feature to be enabled and a description
    /// representation to be present.
    /// </summary>
    public bool IsEditingAllowed => _featureService.IsNoteDescriptionEnabled() && IsDescriptionAvailable;

    string _description;

    public string Description
    {
        get => _description;
        set 
        {
            // Only values that actually differ are pushed to the evidence item, so assigning the
            // same text twice writes it once.
            if (SetProperty(ref _description, value))
            {
                OnDescriptionEdited();
            }
        } 
    }

    INote ParentNote => _media.Parent;

    public DisplayFieldCollection Fields
    {
        get => _fields; 
        private set => SetProperty(ref _fields, value);
    }

    private void ParentDeleteStatusChanged(object? sender, EventArgs e)
    {
        GoToNoteCommand.RaiseCanExecuteChanged();
    }

    IRegion TryGetRegion(string regionName)
    {
        // Try to find the region
        return _uiContext.NavigationService.RegionCollection.TryGetRegionByName(regionName, out var region) ? region : null;
    }

    /// <summary>
    /// The panel is closed before navigation starts, which detaches its subscriptions.
    /// </summary>
    Task GoToNoteAsync()
    {
        IsOpen = false;
        return _uiContext.NavigationService.NavigateNoteAsync(_media.Parent);
    }

    /// <summary>
    /// Enabled while the parent note is not deleted, unless the main region shows MainViewModel and
    /// the workspace is already editing this same note. For example, if the workspace is a
    /// NoteEditingViewModel for the parent note, all three alternatives fail and the command is
    /// disabled. For any other note, the Equals test fails and the command is enabled.
    /// </summary>
    bool CanGoToNote()
    {
        // make sure the note hasn't been deleted.
        return ParentNote.DeleteStatus == DeleteStatus.Valid && (_mainRegion?.Current is not MainViewModel || _workspaceRegion?.Current is not NoteEditingViewModel { Note.Note: { } target } || !Equals(ParentNote, target));
    }

    void OnIsOpenChanged()
    {
        if (IsOpen)
        {
            _syncStatusField = new SyncStatusField(_uiContext, _media);
            _media.EvidenceItem.MetaDataChanged += EvidenceItemOnMetaDataChanged;
            _media.EvidenceItem.DescriptionChanged += EvidenceItemOnDescriptionChanged;
            ParentNote.DeleteStatusChanged += ParentDeleteStatusChanged;
            // The sync status field must exist before RefreshMeta runs, because GenerateFields
            // yields it first.
            RefreshMeta();
            RefreshDescription();
            GoToNoteCommand.RaiseCanExecuteChanged();
        }
        else
        {
            _media.EvidenceItem.MetaDataChanged -= EvidenceItemOnMetaDataChanged;
            _media.EvidenceItem.DescriptionChanged -= EvidenceItemOnDescriptionChanged;
            ParentNote.DeleteStatusChanged -= ParentDeleteStatusChanged;
            _syncStatusField?.Destroy();
        }
    }

    void OnDescriptionEdited()
    {
        _media.EvidenceItem.SetDescription(_description);
    }

    void EvidenceItemOnMetaDataChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(RefreshMeta);
    }

    void EvidenceItemOnDescriptionChanged(object? sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(RefreshDescription);
    }

    /// <summary>
    /// The whole field collection is replaced, so a metadata change raises a single Fields change
    /// rather than updating rows in place.
    /// </summary>
    void RefreshMeta()
    {
        Fields = new DisplayFieldCollection(Properties_Resources.Infrastructure_Information, GenerateFields());
    }

    void RefreshDescription()
    {
        IsDescriptionAvailable = _media.EvidenceItem.EvidenceRepresentations.IsAvailable(EvidenceRepresentation.Description);
        // Writes the backing field through SetProperty instead of the Description setter. This
        // way, text coming from the evidence item raises the change notification without being
        // written back through SetDescription.
        SetProperty(ref _description,_media.EvidenceItem.Description, nameof(Description));
    }

    /// <summary>
    /// Fields appear in a fixed order: sync status, import time, start time labelled as imported or
    /// captured, content type and original file name. A missing time yields a null value because of
    /// the null-conditional ToString.
    /// </summary>
    IEnumerable<DisplayFieldViewModel> GenerateFields()
    {
        yield return _syncStatusField;
        yield return new DisplayFieldViewModel(Resources.Notes_ImportedAt,
            _media.EvidenceItem.ImportTime?.ToString(Properties_Resources.Infrastructure_DateTimeFormatFull));
        yield return new DisplayFieldViewModel(_media.EvidenceItem.IsImported
            ? Resources.Notes_StartTime_Imported
            : Resources.Notes_StartTime_Captured,
            _media.EvidenceItem.StartTime?.ToString(Properties_Resources.Infrastructure_DateTimeFormatFull));
        yield return new DisplayFieldViewModel(Resources.Notes_FileType, _media.EvidenceItem.ContentType);
        yield return new DisplayFieldViewModel(Resources.Notes_OriginalFileName, _media.EvidenceItem.OriginalFileName);
    }


    /// <summary>
    /// Setting IsOpen to false detaches the handlers when the panel was open. The explicit removals
    /// after it also cover the case where the panel was never opened.
    /// </summary>
    public void Destroy()
    {
        IsOpen = false;
        _media.EvidenceItem.MetaDataChanged -= EvidenceItemOnMetaDataChanged;
        _media.EvidenceItem.DescriptionChanged -= EvidenceItemOnDescriptionChanged;
        ParentNote.DeleteStatusChanged -= ParentDeleteStatusChanged;
        _syncStatusField?.Destroy();
    }
}
