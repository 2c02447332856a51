/*
 * Runs the dialog for editing a note's tags. The constructor builds one TagViewModel per code in
 * the tag code table and a grouped, sorted, filtered view over them. OnShown must run before
 * anything reads the selection: it takes the note from the navigation parameters, seeds
 * SelectedTags from the note's tags and records that starting set as the baseline. HasChanges
 * compares the current selection with the baseline; it enables the update command and decides
 * whether closing asks for confirmation. Update writes the selection back to the note and closes
 * directly.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.ViewModels.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.Records.ViewModels.Notes.Tags;

public class EditTagsDialogViewModel : BaseDialogViewModel
{
    /// <summary>
    /// Supplies the collection view manager for the tag view and the dialog service for the discard
    /// prompt.
    /// </summary>
    private readonly IUiContext _uiContext;

    private INote _note;
    /// <summary>
    /// Baseline for HasChanges, materialized in OnShown so later edits to SelectedTags do not
    /// change it.
    /// </summary>
    private IReadOnlyCollection<Services.Model.Note.Tags.Tag> _initialTags;
    private ActionCommand _updateCommand;
    private ObservableCollection<TagViewModel> _selectedTags;

    public EditTagsDialogViewModel(
        ILogger<EditTagsDialogViewModel> logger,
        ICodeTableService codeTableService,
        IUiContext uiContext)
        : base(logger)
    {
        _uiContext = uiContext;

        Title = Resources.Records_TagsTitle;

        // A missing table is only logged: ToTagViewModels returns an empty list for a null table,
        // so the dialog then shows no tags.
        var codeTable = codeTableService.GetTagsCodeTable();
        if (codeTable is null)
        {
            _logger.LogWarning("Tag code table not found");
        }

        Tags = codeTable.ToTagViewModels();

        TagsView = _uiContext.CollectionViewManager.GetDefaultView(Tags);
        // Hides tags whose code is not valid; CreateSelectedTags searches this filtered view, so
        // invalid tags never enter the selection.
        TagsView.Filter += o => ((TagViewModel)o).IsValid;
        TagsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(TagViewModel.Category)));
        // Sorting by Category first keeps each group together, and DisplayValue then orders the
        // tags within a group.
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

    /// <summary>
    /// Created on first use; CanExecute follows HasChanges and is re-queried whenever SelectedTags
    /// changes.
    /// </summary>
    public ActionCommand UpdateCommand => _updateCommand ??= new ActionCommand(Update, CanUpdate);

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        _note = p.Get<INote>("Note");

        // The ObservableCollection constructor enumerates the lazy query from CreateSelectedTags
        // right away, so the matching runs once here.
        SelectedTags = new ObservableCollection<TagViewModel>(CreateSelectedTags(_note.Tags?.Values));
        SelectedTags.CollectionChanged += SelectedTagsOnCollectionChanged;

        // Built from the matched selection rather than from the note's tags. Tags that found no
        // visible match count neither as selected nor as removed.
        _initialTags = GetSelectedTagModels().ToList();
    }

    private void SelectedTagsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        UpdateCommand.RaiseCanExecuteChanged();
    }

    private IEnumerable<TagViewModel> CreateSelectedTags(IReadOnlyCollection<Services.Model.Note.Tags.Tag> tags)
    {
        // Each note tag is mapped to the first visible view model with the same id and category.
        // Tags with no match give null and are dropped. A null tag collection gives an empty
        // selection.
        IEnumerable<TagViewModel> list = tags is not null
            ? tags.Select(x => TagsView.OfType<TagViewModel>().FirstOrDefault(t => x.IsViewModelMatch(t))).Where(x => x is not null)
            : new List<TagViewModel>();

        return list;
    }

    private bool CanUpdate()
    {
        return HasChanges();
    }

    private void Update()
    {
        using (BeginUserActionScope(UserAction.UpdateTags))
        {
            // Writes the new selection to the note, then calls base.Close directly. The override
            // would otherwise prompt, because the selection still differs from the baseline.
            _note.Tags.UpdateTags(GetSelectedTagModels().ToList());
            base.Close();
        }
    }

    private bool HasChanges()
    {
        // Both sides are sorted by TagId, so selection order does not count as a change. Elements
        // are compared with Tag's default equality comparer.
        var selectedModels = GetSelectedTagModels().OrderBy(x => x.TagId);
        return !_initialTags.OrderBy(x => x.TagId).SequenceEqual(selectedModels);
    }

    private IEnumerable<Services.Model.Note.Tags.Tag> GetSelectedTagModels()
    {
        // Lazy projection: each enumeration builds new Tag objects from the current selection.
        // Before OnShown sets the selection, this is an empty list.
        IEnumerable<Services.Model.Note.Tags.Tag> list = _selectedTags is not null
            ? _selectedTags.Select(x => x.ToTag())
            : new List<Services.Model.Note.Tags.Tag>();

        return list;
    }

    public override void Close()
    {
        // With unsaved changes, closing shows the prompt and leaves the dialog open; the prompt's
        // buttons decide what happens next.
        if (HasChanges())
        {
            ShowConfirmationDialog();
            return;
        }

        base.Close();
    }

    private void ShowConfirmationDialog()
    {
        var buttons = new List<MessageDialogButton>
        {
            MessageDialogButton.DefaultButton(Resources.Records_TagsConfirmBtnDiscard, base.Close),
            MessageDialogButton.CancelButton(Resources.Records_TagsConfirmBtnCancel, null)
        };

        _uiContext.DialogService.ShowMessage(
            Resources.Records_TagsConfirmTitle,
            Resources.Records_TagsConfirmDescription,
            buttons,
            MessageDialogIcon.Question,
            null);
    }

    public override void OnClosed()
    {
        base.OnClosed();

        // Releases the view obtained from the collection view manager in the constructor.
        TagsView.Destroy();
    }
}
