/*
 * Builds the short tag status of a note: the lowest display string among its tags, the tag count,
 * and a formatted count of the tags beyond the first. Initialize subscribes to the note's tag
 * collection and computes the values once. Later Updated events recompute them through the UI
 * context's dispatch service. Destroy removes the subscription and needs Initialize to have run
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Tags;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Notes.Tags;

public class NoteTagsViewModel :
    LoggingBaseViewModel,
    IParameterizedViewModel<INote>,
    IDestructible
{
    private readonly IUiContext _uiContext;
    private readonly ICodeTableService _codeTableService;

    private CodeTable _codeTable;
    private INoteTags _tags;
    private string _statusSummary;
    private string _statusCount;
    private string _editorStatusCount;

    public NoteTagsViewModel(
        ILogger<NoteTagsViewModel> logger,
        IUiContext uiContext,
        ICodeTableService codeTableService)
        : base(logger)
    {
        _uiContext = uiContext;
        _codeTableService = codeTableService;
    }

    /// <summary>
    /// Loaded from the code table service on first access and cached. A null result is not cached,
    /// so the next read asks again.
    /// </summary>
    public CodeTable CodeTable => _codeTable ??= _codeTableService.GetTagsCodeTable();

    public string StatusSummary
    {
        get => _statusSummary;
        private set
        {
            // HasTags is derived from the summary, so it is signalled only when the summary
            // actually changes.
            if (SetProperty(ref _statusSummary, value))
            {
                RaisePropertyChanged(nameof(HasTags));
            }
        }
    }

    public string StatusCount
    {
        get => _statusCount;
        private set => SetProperty(ref _statusCount, value);
    }

    public string EditorStatusCount
    {
        get => _editorStatusCount;
        private set => SetProperty(ref _editorStatusCount, value);
    }

    /// <summary>
    /// A null, empty or blank summary means no tag resolved to a displayable code.
    /// </summary>
    public bool HasTags => !string.IsNullOrWhiteSpace(_statusSummary);

    public void Initialize(INote model)
    {
        _tags = model.Tags;

        _tags.Updated += TagsOnUpdated;

        UpdateDisplayValue();
    }

    private void TagsOnUpdated(object sender, System.EventArgs e)
    {
        // The event may arrive on any thread; the refresh is queued through the dispatch service,
        // not run inline.
        _uiContext.DispatchService.InvokeAsync(UpdateDisplayValue);
    }

    private void UpdateDisplayValue()
    {
        var codeTable = CodeTable;
        if (codeTable is null)
        {
            _logger.LogWarning("Tag code table not found");
        }

        // A List<Tag> is used as is; any other collection is copied, and a missing collection
        // counts as no tags.
        var tagList = _tags?.Values is not null
            ? _tags.Values as List<Tag> ?? _tags.Values.ToList()
            : new List<Tag>();

        // Each tag is looked up in the code table, and tags without a code or with a blank display
        // string are skipped. MinBy picks the smallest remaining string under the default string
        // comparer and gives null when none remain.
        StatusSummary = tagList.Select(x => codeTable.FindTagCode(x))
            .Where(x => x is not null && !string.IsNullOrWhiteSpace(x.ToDisplayString()))
            .Select(x => x.ToDisplayString())
            .MinBy(x => x);

        // Counts every tag, including those that gave no display string. Three tags give "3" and
        // zero tags give null.
        StatusCount = tagList.Count > 0 ? tagList.Count.ToString() : null;
        // The format gets the count minus one, so three tags pass 2; with zero or one tag the
        // value is null.
        EditorStatusCount = tagList.Count > 1
            ? string.Format(Resources.Records_FormatStatusCount, tagList.Count - 1)
            : null;
    }

    public void Destroy()
    {
        _tags.Updated -= TagsOnUpdated;
    }
}
