/*
 * Holds a form node's validation issues as two lists: every issue, and the subset kept by severity
 * filtering. Change notifications are raised for the flags derived from each list. Subclasses call
 * ShowIssues or ClearIssues, which replace both lists as whole objects rather than changing them
 * in place, then notify magic mode and raise ErrorsChanged. Initialize must be called after
 * construction to attach the node, and it resets the issues. While magic mode is open, filtering
 * keeps the issues that block the stage being fixed rather than filtering by severity. Opening or
 * closing magic mode resets the issues, and Destroy unhooks that handler and clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public class BaseDataErrorViewModel : ViewModelBase, IBaseDataError
    {
        protected readonly IFormViewModelContext Context;
        /// <summary>
        /// Replaced as a whole by SetAllIssues, which destroys the issue view models of the list it
        /// replaces.
        /// </summary>
        private List<IssueViewModel> _allIssues;
        private List<IssueViewModel> _severityFilteredIssues;
        public event EventHandler? ErrorsChanged;

        public BaseDataErrorViewModel(IFormViewModelContext formContext)
        {
            Context = formContext;
            // A new GUID for each instance, so two error view models never share an ID.
            ID = Guid.NewGuid().ToString();
            _allIssues = new List<IssueViewModel>();
            _severityFilteredIssues = new List<IssueViewModel>();

            // The handler is attached only if the context has magic mode at construction. Destroy
            // checks the same property before detaching.
            if (MagicMode != null)
                MagicMode.IsOpenChanged += OnMagicModeOpened;
        }

        public virtual void Initialize(INodeViewModel nodeViewModel)
        {
            NodeViewModel = nodeViewModel;

            // ResetError is virtual, so a subclass's reset logic runs here as well as on magic
            // mode changes.
            ResetError();
        }

        public INodeViewModel NodeViewModel { get; private set; }

        public string ID { get; }

        public string AutomationId => "ErrorInfo";

        public IMagicModeViewModel? MagicMode => Context.FormMagicMode;

        public bool IsVisible => HasError;

        public virtual bool IsVisibleForReadOnly => Context.ReadOnlyFormConfig.ShowErrors && HasIssues;

        public bool HasError => SeverityFilteredIssues.Any();

        public bool HasIssues => AllIssues.Any();

        public IReadOnlyList<IssueViewModel> SeverityFilteredIssues => _severityFilteredIssues;

        public IReadOnlyList<IssueViewModel> AllIssues => _allIssues;

        public virtual BaseDataErrorCounts ErrorCounts => BaseDataErrorCounts.Default;

        /// <summary>
        /// Dependent flags are raised only when SetProperty reports a change, because HasError and
        /// IsVisible are computed from this list.
        /// </summary>
        protected void SetSeverityFilteredIssues(List<IssueViewModel> issues)
        {
            if (SetProperty(ref _severityFilteredIssues, issues))
            {
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        protected void SetAllIssues(List<IssueViewModel> issues)
        {
            var oldIssues = _allIssues;
            if (SetProperty(ref _allIssues, issues))
            {
                // The replaced issue view models are destroyed only after the new list is stored,
                // and only if the list actually changed.
                oldIssues?.ForEach(x => x.Destroy());
                RaisePropertyChanged(nameof(HasIssues));
                RaisePropertyChanged(nameof(IsVisibleForReadOnly));
            }
        }

        private void OnMagicModeOpened(object sender, EventArgs e)
        {
            ResetError();
        }

        public void RefreshErrorCounts()
        {
            RaisePropertyChanged(nameof(ErrorCounts));
            // Raises the change on each ancestor's error info in turn, so totals shown higher in
            // the tree are re-read. The walk stops at a node with no parent or no error info.
            NodeViewModel?.Parent?.ErrorInfo?.RefreshErrorCounts();
        }

        public IssueViewModel? FindPrevIssue(IssueViewModel issue)
        {
            return FindNextIssue(issue, -1);
        }

        public IssueViewModel? FindNextIssue(IssueViewModel issue)
        {
            return FindNextIssue(issue, 1);
        }

        /// <summary>
        /// Returns the neighbour in the filtered list, or null if the issue is null, not in the
        /// list, or at either end. With [a, b, c], FindNextIssue(b) gives c and FindPrevIssue(a)
        /// gives index -1, so null.
        /// </summary>
        private IssueViewModel? FindNextIssue(IssueViewModel issue, int direction)
        {
            if (issue == null) return null;

            var index = _severityFilteredIssues.IndexOf(issue);
            if (index >= 0)
            {
                var ix = index + direction;
                if (ix >= 0 && ix < _severityFilteredIssues.Count)
                    return _severityFilteredIssues[ix];
            }

            return null;
        }

        protected virtual void ResetError()
        {
            ClearIssues();
        }

        protected void ClearIssues()
        {
            // When there are no issues this does nothing and raises no events. The filtered list
            // is cleared only together with the full list.
            if (AllIssues.Count > 0)
            {
                SetAllIssues(new List<IssueViewModel>());
                SetSeverityFilteredIssues(new List<IssueViewModel>());

                MagicMode?.NotifyNodeErrorsChanged(this);
                ErrorsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected void ShowIssues(IReadOnlyCollection<IIssue> issues)
        {
            // The filtered list is derived from the newly stored AllIssues, so SetAllIssues must
            // run first. Both notifications fire even if the issues are unchanged.
            var all = issues.Select(CreateIssueViewModel).ToList();
            SetAllIssues(all);
            SetSeverityFilteredIssues(FilterSeverityIssues(AllIssues));

            MagicMode?.NotifyNodeErrorsChanged(this);
            ErrorsChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual IssueViewModel CreateIssueViewModel(IIssue issue)
        {
            // When the node is a field, the issue is tied to that field view model as well.
            return NodeViewModel is IBaseFieldViewModel fieldViewModel
                ? new IssueViewModel(Context.UiContext, this, fieldViewModel, issue)
                : new IssueViewModel(Context.UiContext, this, issue);
        }

        protected virtual List<IssueViewModel> FilterSeverityIssues(IEnumerable<IssueViewModel> allIssues)
            => allIssues.Where(FilterIssues).ToList();

        /// <summary>
        /// While magic mode is open, an issue is kept if it blocks the stage being fixed. Otherwise
        /// it is kept if its severity is Warning or comes before it in the enum's order.
        /// </summary>
        private bool FilterIssues(IssueViewModel x)
            => MagicMode?.IsOpen == true ? x.Issue.BlocksStage(MagicMode.FixingIssuesForStage) : x.Severity <= ValidationSeverity.Warning;

        public virtual void Destroy()
        {
            if (MagicMode != null)
                MagicMode.IsOpenChanged -= OnMagicModeOpened;

            ClearIssues();
        }
    }
}
