/*
 * Presents the error state of an entity search field to the form's error display and to magic
 * mode. Two events trigger SetIssues: the search's complete-status change and magic mode's
 * open-state change. SetIssues keeps at most one IssueViewModel, built from the search's
 * SearchIssue. It then builds the severity-filtered list that drives HasError and IsVisible,
 * notifies magic mode and raises ErrorsChanged. Destroy detaches both handlers and destroys the
 * held issues.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class EntitySearchDataErrorViewModel : ViewModelBase, IBaseFieldDataError
        , IBaseNodeDataError
    {
        private readonly IFormViewModelContext _formContext;
        private readonly EntitySearchViewModel _fieldViewModel;
        private readonly IEntitySearch _entitySearch;
        private readonly ICompositeField _field;
        private readonly List<IssueViewModel> _issues;
        /// <summary>
        /// Holds the subset of _issues that is shown as errors. SetIssues replaces the whole list
        /// on each call.
        /// </summary>
        private List<IssueViewModel> _severityFilteredIssues;

        public event EventHandler ErrorsChanged;

        public EntitySearchDataErrorViewModel(IFormViewModelContext formContext,
            EntitySearchViewModel fieldViewModel, IEntitySearch entitySearch, ICompositeField field)
        {
            ID = Guid.NewGuid().ToString();
            _formContext = formContext;
            _fieldViewModel = fieldViewModel;
            _entitySearch = entitySearch;
            _field = field;
            _issues = new List<IssueViewModel>();
            _severityFilteredIssues = new List<IssueViewModel>();

            _field.EntitySearch.CompleteStatusChanged += OnEntitySearchCompleteStatusChanged;

            // Magic mode is optional on the form context. Without it, FilterIssues applies only
            // the severity rule.
            if (_formContext.FormMagicMode != null)
            {
                _formContext.FormMagicMode.IsOpenChanged += OnMagicModeOpened;
            }
        }

        public string ID { get; }

        public string AutomationId => _fieldViewModel.AutomationId + "-ErrorInfo";
        
        public IMagicModeViewModel MagicMode => _formContext.FormMagicMode;

        public INodeViewModel NodeViewModel => _fieldViewModel;

        public IBaseFieldViewModel ParentViewModel => _fieldViewModel;

        public bool IsVisible => HasError;

        public bool IsVisibleForReadOnly => false;

        public bool HasError => SeverityFilteredIssues.Any();

        /// <summary>
        /// Reads the search's current issue directly, so until the next SetIssues it can disagree
        /// with AllIssues.
        /// </summary>
        public bool HasIssues => _entitySearch.SearchIssue != null;

        public IReadOnlyList<IssueViewModel> SeverityFilteredIssues => _severityFilteredIssues;

        public IReadOnlyList<IssueViewModel> AllIssues => _issues;

        /// <summary>
        /// None when the search has no issue, which SetIssues treats as nothing blocked.
        /// </summary>
        public CompletenessStage BlockedStages => _entitySearch.SearchIssue?.BlockedStages ?? CompletenessStage.None;

        public BaseDataErrorCounts ErrorCounts => BaseDataErrorCounts.Default;

        private void OnMagicModeOpened(object sender, EventArgs e)
        {
            SetIssues();
        }

        private void OnEntitySearchCompleteStatusChanged(object sender, EventArgs eventArgs)
        {
            SetIssues();
        }

        private void SetIssues()
        {
            // An issue is created only when some stage is blocked and none is held yet. It is
            // cleared once nothing is blocked. If the search issue changes while a stage stays
            // blocked, the existing IssueViewModel is kept.
            if (BlockedStages != CompletenessStage.None && !AllIssues.Any())
            {
                var issue = new IssueViewModel(_formContext.UiContext, this, ParentViewModel, _entitySearch.SearchIssue);

                _issues.Add(issue);
                RaisePropertyChanged(nameof(AllIssues));
                RaisePropertyChanged(nameof(HasIssues));
            }
            else if (BlockedStages == CompletenessStage.None && AllIssues.Any())
            {
                _issues.Clear();
                RaisePropertyChanged(nameof(AllIssues));
                RaisePropertyChanged(nameof(HasIssues));
            }

            // Filtering runs on every call, even when _issues is unchanged, because opening or
            // closing magic mode changes which issues pass the filter.
            SetSeverityFilteredIssues(FilterSeverityIssues(_issues));

            _formContext.FormMagicMode?.NotifyNodeErrorsChanged(this);
            
            ErrorsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SetSeverityFilteredIssues(List<IssueViewModel> issues)
        {
            // HasError and IsVisible both derive from the filtered list, so they are raised only
            // when SetProperty reports a change.
            if (SetProperty(ref _severityFilteredIssues, issues, nameof(SeverityFilteredIssues)))
            {
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        protected virtual List<IssueViewModel> FilterSeverityIssues(IEnumerable<IssueViewModel> allIssues)
        {
            return allIssues.Where(FilterIssues).ToList();
        }

        private bool FilterIssues(IssueViewModel x)
        {
            // While magic mode is open, an issue counts only if it blocks the stage being fixed.
            // An issue that does not block FixingIssuesForStage is hidden, whatever its severity.
            if (_formContext.FormMagicMode is { IsOpen: true })
            {
                return x.Issue.BlocksStage(_formContext.FormMagicMode.FixingIssuesForStage);
            }

            // With magic mode absent or closed, an issue counts when its severity is at or below
            // Warning.
            return x.Severity <= SearchIssueSeverity.Warning;
        }

        public void RefreshErrorCounts()
        {
            RaisePropertyChanged(nameof(ErrorCounts));
        }

        public IssueViewModel FindPrevIssue(IssueViewModel issue)
        {
            return null;
        }

        public IssueViewModel FindNextIssue(IssueViewModel issue)
        {
            return null;
        }

        public void Destroy()
        {
            _field.EntitySearch.CompleteStatusChanged -= OnEntitySearchCompleteStatusChanged;

            if (_formContext.FormMagicMode != null)
            {
                _formContext.FormMagicMode.IsOpenChanged -= OnMagicModeOpened;
            }

            // Each held IssueViewModel is destroyed, and then magic mode is notified once more for
            // this node.
            _issues.ForEach(x => x.Destroy());
            _formContext.FormMagicMode?.NotifyNodeErrorsChanged(this);
        }
    }
}
