/*
 * Keeps a short tag summary for one note up to date for display. Initialize must be called first:
 * it stores the note's tags, subscribes to their Updated event and computes the strings once.
 * Later updates are recomputed on the UI thread through the dispatch service. Destroy removes the
 * subscription and so must follow Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Tags
{
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.App.Services.Records.Model.Note;
    using Pelravel.Responder.App.Services.Records.Model.Note.Tags;
    using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
    using Pelravel.Responder.Core.Configuration.Services;
    using Pelravel.Responder.Infrastructure.ViewModels.Context;
    using Pelravel.Responder.Infrastructure.ViewModels.Factories;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

    public class NoteTagsViewModel : BaseLoggingViewModel, IParameterizedViewModel<INote>, IDestructible
    {
        public NoteTagsViewModel(
            ILogger<NoteTagsViewModel> logger,
            IUiContext uiContext,
            ICodeTableService codeTableService) : base(logger, uiContext)
        {
            _codeTableService = codeTableService;
        }

        /// <summary>
        /// Looked up on first use and then cached; a null result is looked up again on the next
        /// read.
        /// </summary>
        public CodeTable CodeTable => _codeTable ?? (_codeTable = _codeTableService.GetTagsCodeTable());

        public string StatusSummary
        {
            get => _statusSummary;
            private set
            {
                // HasTags is derived from the summary, so its change is raised whenever the
                // summary changes.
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

        public bool HasTags => !string.IsNullOrWhiteSpace(_statusSummary);

        public void Initialize(INote model)
        {
            _tags = model.Tags;
            _tags.Updated += TagsOnUpdated;
            UpdateDisplayValue();
        }

        private void TagsOnUpdated(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateDisplayValue);
        }

        private void UpdateDisplayValue()
        {
            var codeTable = CodeTable;
            if (codeTable == null)
            {
                _logger.LogWarning("Tag code table not found");
            }

            // Reuses the values when they already form a List<Tag>, otherwise copies them; a
            // missing tag collection gives an empty list.
            var tags = (_tags?.Values as List<Tag>) ?? _tags?.Values?.ToList() ?? new List<Tag>();
            // Shows only the alphabetically first display string among tags found in the code
            // table; e.g. tags shown as Smoke and Alarm give Alarm. With no displayable tag MinBy
            // yields null and HasTags becomes false.
            StatusSummary =
                tags
                    .Select(x => codeTable.FindTagCode(x))
                    .Where(x => x != null && !string.IsNullOrWhiteSpace(x.ToDisplayString()))
                    .Select(x => x.ToDisplayString())
                    .MinBy(x => x);

            // Null rather than 0 when there are no tags. EditorStatusCount formats the number of
            // tags beyond the summarised one, so three tags give 2.
            StatusCount = tags.Count > 0 ? tags.Count.ToString() : null;
            EditorStatusCount = tags.Count > 1 ? string.Format(Properties.Resources.Records_FormatStatusCount, tags.Count - 1) : null;
        }

        public void Destroy()
        {
            _tags.Updated -= TagsOnUpdated;
        }

        private readonly ICodeTableService _codeTableService;
        private CodeTable _codeTable;
        private INoteTags _tags;
        private string _statusSummary;
        private string _statusCount;
        private string _editorStatusCount;
    }
}
