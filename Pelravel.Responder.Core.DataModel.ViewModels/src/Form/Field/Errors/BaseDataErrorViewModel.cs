/*
 * Turns a node's validation issues into three sorted lists that a view binds to: every issue, the
 * issues blocking the stage that magic mode is fixing, and the issues to show. ShowIssues wraps
 * each issue in an IssueViewModel, sorts the lot by SortOrder and passes it to FilterIssues, whose
 * IsMagicModeIssue and IsVisibleIssue hooks subclasses can override. ClearIssues empties all three
 * lists instead. Both paths then notify MagicMode and raise ErrorsChanged. Initialize must run
 * first so that CreateIssueViewModel knows the node, and Destroy unhooks MagicMode and releases
 * the issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public class BaseDataErrorViewModel : BaseViewModel, IBaseDataError
    {
        /// <summary>
        /// Shared form context that supplies MagicMode, the read-only settings and the UI context
        /// handed to each issue view model.
        /// </summary>
        protected readonly IFormViewModelContext Context;
        private IssueCollection _allIssues;
        private IssueCollection _magicModeFilteredIssues;
        private IssueCollection _visibleIssues;

        public BaseDataErrorViewModel(IFormViewModelContext formContext)
        {
            Context = formContext;
            ID = Guid.NewGuid().ToString();
            _allIssues = new IssueCollection();
            _magicModeFilteredIssues = new IssueCollection();
            _visibleIssues = new IssueCollection();

            // Subscribed here and removed in Destroy. Any change to IsOpen rebuilds the lists,
            // because IsMagicModeIssue depends on it.
            if (MagicMode != null)
            {
                MagicMode.IsOpenChanged += OnMagicModeOpened;
            }
        }

        public INodeViewModel NodeViewModel { get; private set; }
        public string ID { get; }
        public string AutomationId => "ErrorInfo";
        public IMagicModeViewModel MagicMode => Context.FormMagicMode;
        public bool IsVisible => VisibleIssues?.Count > 0;

        public virtual bool IsVisibleForReadOnly =>
            Context.ReadOnlyFormConfig.ShowErrors &&
            AllIssues?.Count > 0;

        public IssueCollection AllIssues
        {
            get => _allIssues;
            // Replacing the collection destroys the old one, and with it every IssueViewModel in
            // it. The filtered lists hold those same items, so they must be replaced right after,
            // as ShowIssues and ClearIssues do.
            protected set
            {
                IssueCollection oldAllIssues = _allIssues;

                if (SetProperty(ref _allIssues, value))
                {
                    oldAllIssues?.Destroy();

                    RaisePropertyChanged(nameof(IsVisibleForReadOnly));
                }
            }
        }

        public IssueCollection VisibleIssues
        {
            get => _visibleIssues;
            protected set
            {
                if (SetProperty(ref _visibleIssues, value))
                {
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public IssueCollection MagicModeFilteredIssues
        {
            get => _magicModeFilteredIssues;
            protected set
            {
                if (SetProperty(ref _magicModeFilteredIssues, value))
                {
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public virtual NestedErrorCounts NestedErrorCounts => NestedErrorCounts.Default;
        public event EventHandler ErrorsChanged;

        public virtual void Initialize(INodeViewModel nodeViewModel)
        {
            NodeViewModel = nodeViewModel;
            ResetError();
        }

        private void OnMagicModeOpened(object sender, EventArgs e)
        {
            ResetError();
        }

        /// <summary>
        /// Raises the change for this node and then for each ancestor in turn, so counts summed
        /// over nested fields stay current up to the root.
        /// </summary>
        public void RefreshNestedErrorCounts()
        {
            RaisePropertyChanged(nameof(NestedErrorCounts));

            NodeViewModel?.Parent?.ErrorInfo?.RefreshNestedErrorCounts();
        }

        protected virtual void ResetError()
        {
            ClearIssues();
        }

        /// <summary>
        /// Does nothing when already empty, so repeated resets raise no events. One new empty
        /// collection is shared by all three properties.
        /// </summary>
        protected void ClearIssues()
        {
            if (AllIssues.Count > 0)
            {
                IssueCollection emptyIssueCollection = new IssueCollection();

                AllIssues = emptyIssueCollection;
                MagicModeFilteredIssues = emptyIssueCollection;
                VisibleIssues = emptyIssueCollection;
                MagicMode?.NotifyNodeErrorsChanged(this);

                ErrorsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected void ShowIssues(IReadOnlyCollection<IIssue> issues)
        {
            // Sorting comes before filtering, so both filtered lists keep SortOrder order. The
            // field subclass relies on this when it keeps only the first item.
            AllIssues = new IssueCollection(issues.Select(CreateIssueViewModel).OrderBy(x => x.SortOrder));

            FilterIssues(AllIssues, out IssueCollection magicIssues, out IssueCollection visibleIssues);

            MagicModeFilteredIssues = magicIssues;
            VisibleIssues = visibleIssues;

            MagicMode?.NotifyNodeErrorsChanged(this);

            ErrorsChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual IssueViewModel CreateIssueViewModel(IIssue issue) => NodeViewModel is IBaseFieldViewModel fieldNode ? new IssueViewModel(Context.UiContext, this, fieldNode, issue) : new IssueViewModel(Context.UiContext, this, issue);

        /// <summary>
        /// An issue blocking the magic-mode stage goes into both lists without consulting
        /// IsVisibleIssue. A subclass that hides a kind of issue therefore still shows it while it
        /// blocks that stage.
        /// </summary>
        protected virtual void FilterIssues(IReadOnlyList<IssueViewModel> allIssues, out IssueCollection magicModeIssues, out IssueCollection visibleIssues)
        {
            magicModeIssues = new IssueCollection();
            visibleIssues = new IssueCollection();

            foreach (IssueViewModel issueVm in allIssues)
            {
                if (IsMagicModeIssue(issueVm))
                {
                    magicModeIssues.Add(issueVm);
                    visibleIssues.Add(issueVm);
                }
                else if (IsVisibleIssue(issueVm))
                {
                    visibleIssues.Add(issueVm);
                }
            }
        }

        /// <summary>
        /// False whenever magic mode is absent or closed, so the magic list then stays empty.
        /// </summary>
        protected virtual bool IsMagicModeIssue(IssueViewModel issueVm) => MagicMode?.IsOpen == true && issueVm.Issue.BlocksAnyStage(MagicMode.FixingIssuesForStage);

        protected virtual bool IsVisibleIssue(IssueViewModel issueVm) => true;

        /// <summary>
        /// Unsubscribes first. ClearIssues then destroys the issue view models and raises
        /// ErrorsChanged only if any existed.
        /// </summary>
        public virtual void Destroy()
        {
            if (MagicMode != null)
            {
                MagicMode.IsOpenChanged -= OnMagicModeOpened;
            }

            ClearIssues();
        }
    }
}
