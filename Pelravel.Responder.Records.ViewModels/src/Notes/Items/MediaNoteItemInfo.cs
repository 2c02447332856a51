/*
 * Backs an expandable information panel for one media note item. While open, it lists display
 * fields and offers a command that navigates to the note the media belongs to. Opening and closing
 * drive every subscription: opening creates a fresh sync status field, subscribes to metadata and
 * parent delete-status changes, and builds the fields; closing undoes all of that. Whether the
 * navigation command is available depends on the parent note's delete status and on what the main
 * and workspace regions currently show.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items
{
    public class MediaNoteItemInfo : ViewModelBase, IDestructible
    {
        private readonly IUiContext _uiContext;
        private readonly IMediaNoteItem _media;
        private DisplayFieldCollection _fields;
        private SyncStatusField _syncStatusField;

        private readonly IRegion _mainRegion;
        private readonly IRegion _workspaceRegion;
        private bool _isOpen;
        private AsyncActionCommand _goToNoteCommand;

        public MediaNoteItemInfo(IUiContext uiContext, IMediaNoteItem media)
        {
            _uiContext = uiContext;
            _media = media;

            // Regions are looked up only once, here. A name that is not registered at construction
            // leaves the field null, and CanGoToNote then treats that region as not showing a
            // matching view.
            _mainRegion = TryGetRegion("MainRegion");
            _workspaceRegion = TryGetRegion("WorkspaceRegion");
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                if (SetProperty(ref _isOpen, value))
                {
                    OnIsOpenChanged();
                }
            }
        }

        private INote ParentNote => _media.Parent;

        public AsyncActionCommand GoToNoteCommand
        {
            // Created on first access, with CanGoToNote as the can-execute check.
            get { return _goToNoteCommand ?? (_goToNoteCommand = new AsyncActionCommand(GoToNoteAsync, CanGoToNote)); }
        }

        public DisplayFieldCollection Fields
        {
            get { return _fields; }
            private set { SetProperty(ref _fields, value); }
        }

        private void ParentDeleteStatusChanged(object sender, EventArgs e)
        {
            // Re-evaluates the command while the panel is open, because a delete-status change on
            // the parent can hide the option.
            GoToNoteCommand.RaiseCanExecuteChanged();
        }

        private IRegion TryGetRegion(string regionName)
        {
            if (!_uiContext.NavigationService.RegionCollection.ContainsRegionByName(regionName))
            {
                return null;
            }

            return _uiContext.NavigationService.RegionCollection[regionName];
        }

        private Task GoToNoteAsync()
        {
            // Closes the panel first, which detaches its handlers before navigation starts.
            IsOpen = false;
            return _uiContext.NavigationService.NavigateNoteAsync(_media.Parent);
        }

        private bool CanGoToNote()
        {
            // Any delete status other than None disables the option outright.
            if (ParentNote.DeleteStatus == DeleteStatus.None)
            {
                // Not showing this option when in note from the main region.

                // The media note is in the main region and there is an open 
                // workspace region for the note the media note is on.
                if ((_mainRegion?.Current is MainViewModel) &&
                    (_workspaceRegion?.Current as NoteEditingViewModel)?.Note?.Note is { } note)
                {
                    // Example: the main region shows MainViewModel and the workspace edits note A.
                    // Media on note A then returns false, while media on note B returns true. If
                    // either region shows something else, the check below returns true.
                    return !Equals(ParentNote, note);
                }

                return true;
            }
            else
                return false;
        }

        private void OnIsOpenChanged()
        {
            if (IsOpen)
            {
                // Every opening builds a new field; the previous one was destroyed on the last
                // close.
                _syncStatusField = new SyncStatusField(_uiContext, _media);

                _media.EvidenceItem.MetaDataChanged += EvidenceItemOnMetaDataChanged;
                ParentNote.DeleteStatusChanged += ParentDeleteStatusChanged;
                RefreshFields();
                // Raised after subscribing, so the command reflects the current regions and delete
                // status at the moment of opening.
                GoToNoteCommand.RaiseCanExecuteChanged();
            }
            else
            {
                _media.EvidenceItem.MetaDataChanged -= EvidenceItemOnMetaDataChanged;
                ParentNote.DeleteStatusChanged -= ParentDeleteStatusChanged;
                _syncStatusField?.Destroy();
            }
        }

        private void EvidenceItemOnMetaDataChanged(object sender, EventArgs e)
        {
            // Metadata events are marshalled to the dispatch service before the fields are
            // rebuilt.
            _uiContext.DispatchService.InvokeAsync(RefreshFields);
        }

        private void RefreshFields()
        {
            // Replaces the whole collection rather than editing it, so each refresh raises a
            // Fields change.
            Fields = new DisplayFieldCollection(GenerateFields());
        }

        private IEnumerable<DisplayFieldViewModel> GenerateFields()
        {
            // Yield order is display order. The first entry is the field created on opening, so
            // the list depends on the panel having been opened. Null times produce null values
            // rather than formatted text.
            yield return _syncStatusField;
            yield return new DisplayFieldViewModel(Resources.Notes_ImportedAt, _media.EvidenceItem.ImportTime?.ToString(InfrastructureResources.Infrastructure_DateTimeFormatFull));
            // The start-time label changes with the import flag, while the value is always
            // StartTime.
            yield return new DisplayFieldViewModel(
                _media.EvidenceItem.IsImported ? Resources.Notes_StartTime_Imported : Resources.Notes_StartTime_Captured,
                _media.EvidenceItem.StartTime?.ToString(InfrastructureResources.Infrastructure_DateTimeFormatFull));
            yield return new DisplayFieldViewModel(Resources.Notes_FileType, _media.EvidenceItem.ContentType);
            yield return new DisplayFieldViewModel(Resources.Notes_OriginalFileName, _media.EvidenceItem.OriginalFileName);
        }

        public void Destroy()
        {
            // Setting IsOpen to false runs the closing path only if the panel was open. The lines
            // below perform the same removals and destroy unconditionally.
            IsOpen = false;
            _media.EvidenceItem.MetaDataChanged -= EvidenceItemOnMetaDataChanged;
            ParentNote.DeleteStatusChanged -= ParentDeleteStatusChanged;
            _syncStatusField?.Destroy();
        }
    }
}
