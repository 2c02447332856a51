/*
 * Drives a dialog where the user picks tags for one note from the configured tag code table. The
 * constructor turns every code into a TagViewModel and exposes a filtered, grouped and sorted view
 * of them. OnShown must run before any command: it reads the note, builds SelectedTags from the
 * note's current tags and saves that selection as _initialTags. Every change to SelectedTags
 * re-evaluates UpdateCommand, which is enabled only while the selection differs from that saved
 * selection. Closing with pending changes asks the user whether to discard them instead of closing
 * at once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Tags
{
    public class EditTagsDialogViewModel : BaseDialogViewModel
    {
        public EditTagsDialogViewModel(
            ILogger<EditTagsDialogViewModel> logger,
            ICodeTableService codeTableService,
            IUiContext uiContext) : base(logger, uiContext)
        {
            Title = Resources.Records_TagsTitle;

            var codeTable = codeTableService.GetTagsCodeTable();
            // A missing table is only logged; ToTagViewModels returns an empty list for null, so
            // the dialog still opens, just with no choices.
            if (codeTable == null)
            {
                _logger.LogWarning("Tag code table not found");
            }

            Tags = codeTable.ToTagViewModels();
            TagsView = _uiContext.CollectionViewManager.GetDefaultView(Tags);
            // Hides codes whose IsValid is false from the shown list while Tags still holds them,
            // so a note's existing invalid tag can still be matched into SelectedTags.
            TagsView.Filter += o => ((TagViewModel)o).IsValid;
            TagsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(TagViewModel.Category)));
            // Sorting by Category first keeps each group together, and within a group entries are
            // ordered by DisplayValue.
            TagsView.SortDescriptions.Add(new SortDescription(nameof(TagViewModel.Category), SortDirection.Ascending));
            TagsView.SortDescriptions.Add(new SortDescription(nameof(TagViewModel.DisplayValue), SortDirection.Ascending));
        }

        public List<TagViewModel> Tags { get; }
        public ICollectionView TagsView { get; }

        public ObservableCollection<TagViewModel> SelectedTags
        {
            get => _selectedTags;
            private set => SetProperty(ref _selectedTags, value);
        }

        public override void OnShown(Infrastructure.ViewModels.Navigation.Models.NavigationParameters p)
        {
            base.OnShown(p);

            _note = p.Get<Services.Records.Model.Note.INote>("Note");

            // Note tags with no matching entry in Tags are dropped here, so they are absent from
            // _initialTags and from any list Update later writes.
            SelectedTags = new ObservableCollection<TagViewModel>(CreateSelectedTags(_note.Tags?.Values));
            SelectedTags.CollectionChanged += SelectedTagsOnCollectionChanged;
            // The saved selection is built from the matched view models, not from the raw note
            // tags, so unmatched tags never count as a change.
            _initialTags = GetSelectedTagModels().ToList();
        }

        private void SelectedTagsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The command stays null until UpdateCommand is first read, so there is nothing to
            // refresh before that.
            _updateCommand?.RaiseCanExecuteChanged();
        }

        public ICommand UpdateCommand =>
            _updateCommand ?? (_updateCommand = CreateCommand(UserAction.EditTags, Update, CanUpdate));

        private IEnumerable<TagViewModel> CreateSelectedTags(IReadOnlyCollection<Services.Records.Model.Note.Tags.Tag> tags)
        {
            if (tags == null)
            {
                return new List<TagViewModel>();
            }

            // Keeps the note's order; each stored tag maps to the first view model whose Id and
            // CategoryId both equal its own.
            return tags.Select(tu => Tags.FirstOrDefault(tagVm => tu.IsViewModelMatch(tagVm))).Where(x => x != null);
        }

        private bool CanUpdate()
        {
            return HasChanges();
        }

        private void Update()
        {
            using (_logger.BeginUserActionScope(UserAction.EditTagsConfirmed, s => s.Note(_note)))
            {
                // Writes the current selection to the note, then closes through base.Close so the
                // unsaved-changes check in this class's Close is skipped.
                _note.Tags.UpdateTags(GetSelectedTagModels().ToList());
                base.Close();
            }
        }

        private bool HasChanges()
        {
            // Both sides are ordered by TagId so that the same tags picked in another order are
            // not a change; e.g. initial [B, A] and selected [A, B] both become [A, B] and the
            // result is false. Elements are compared with Tag's default equality.
            var selectedTags = GetSelectedTagModels().OrderBy(x => x.TagId);
            return !_initialTags
                .OrderBy(x => x.TagId)
                .SequenceEqual(selectedTags);
        }

        private IEnumerable<Services.Records.Model.Note.Tags.Tag> GetSelectedTagModels()
        {
            // Before OnShown sets the collection, this yields an empty list.
            return _selectedTags == null
                ? new List<Services.Records.Model.Note.Tags.Tag>()
                : _selectedTags.Select(x => x.ToTag());
        }

        public override void Close()
        {
            if (HasChanges())
            {
                // The Discard button calls base.Close and drops the edits; Cancel has no action,
                // leaving the dialog open for further editing.
                ShowConfirmationDialog();
                return;
            }

            base.Close();
        }

        private void ShowConfirmationDialog()
        {
            var buttons = new List<Infrastructure.ViewModels.Navigation.MessageDialog.MessageDialogButton>
            {
                Infrastructure.ViewModels.Navigation.MessageDialog.MessageDialogButton.DefaultButton(
                    Resources.Records_TagsConfirmBtnDiscard,
                    base.Close),
                Infrastructure.ViewModels.Navigation.MessageDialog.MessageDialogButton.CancelButton(
                    Resources.Records_TagsConfirmBtnCancel)
            };

            _uiContext.DialogService.ShowMessage(
                Resources.Records_TagsConfirmTitle,
                Resources.Records_TagsConfirmDescription,
                buttons,
                Infrastructure.ViewModels.Navigation.MessageDialog.MessageDialogIcon.Warning);
        }

        /// <summary>
        /// Once the dialog has closed, also releases the collection view that the constructor got
        /// from the CollectionViewManager.
        /// </summary>
        public override void OnClosed()
        {
            base.OnClosed();

            TagsView.Destroy();
        }

        private Services.Records.Model.Note.INote _note;
        /// <summary>
        /// Selection as it stood when the dialog opened; the baseline that HasChanges compares
        /// against.
        /// </summary>
        private IReadOnlyCollection<Services.Records.Model.Note.Tags.Tag> _initialTags;
        private ActionCommandBase _updateCommand;

        private ObservableCollection<TagViewModel> _selectedTags;
    }
}
