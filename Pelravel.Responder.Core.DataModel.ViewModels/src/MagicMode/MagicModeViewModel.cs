/*
 * Tracks which form nodes report issues, counts their filtered issues while the mode is open, and
 * moves focus between issues on request. Nodes push their error state through
 * NotifyNodeErrorsChanged, which updates the per-ID map and the count. Open and Close toggle
 * IsOpen, whose setter raises IsOpenChanged, recounts and focuses the first issue. Next and
 * Previous ask the composite model given to Initialize for the neighbouring issue, and every focus
 * change through FocusedIssue goes to the registered listeners. Initialize must run before any
 * navigation, because the model is only set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode
{
    public class MagicModeViewModel : BaseLoggingViewModel, IMagicModeViewModel, IRequestIssueFocus, IDestructible, IParameterizedViewModel<ICompositeNodeViewModel>
    {
        /// <summary>
        /// Keyed by node ID and holding only nodes whose AllIssues has issues. The count and
        /// HasError read each entry's filtered issues, so a node can be kept here and still add
        /// nothing.
        /// </summary>
        protected readonly Dictionary<string, IBaseDataError> _nodesWithIssues = new Dictionary<string, IBaseDataError>();
        private readonly List<Action<IFocusableIssue>> _focusListeners = [];
        private CompletenessStage _fixingIssuesForStage = CompletenessStage.None;
        private bool _isOpen;
        private int _numIssues;
        private IssueViewModel _focusedIssue;
        private IBaseFieldViewModel _focusedField;
        private ICompositeNodeViewModel _model;
        private ActionCommandBase _nextCommand;
        private ActionCommandBase _previousCommand;
        private ActionCommandBase _closeCommand;

        public event EventHandler IsOpenChanged;

        public MagicModeViewModel(ILogger<MagicModeViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {

        }

        public void Initialize(ICompositeNodeViewModel model)
        {
            _model = model;
        }

        public IssueViewModel FocusedIssue
        {
            get => _focusedIssue;
            // The focused field is updated before listeners run, so they and the log line see the
            // issue and its parent field together. A parent that is not an IBaseFieldViewModel
            // leaves the field null.
            private set
            {
                _focusedField = value?.ParentField as IBaseFieldViewModel;
                SetProperty(ref _focusedIssue, value);
                _focusListeners.ForEach(x => x?.Invoke(value));
                _logger.LogInformation("Requested magic mode focus on field {fieldName}", _focusedField?.Name);
            }
        }

        public CompletenessStage FixingIssuesForStage
        {
            get => _fixingIssuesForStage;
            private set => SetProperty(ref _fixingIssuesForStage, value);
        }

        public int NumIssues
        {
            get => _numIssues;
            protected set => SetProperty(ref _numIssues, value);
        }

        /// <summary>
        /// True only when at least one tracked node still has issues after the magic mode filter,
        /// not when it merely has some issues.
        /// </summary>
        private bool HasError => _nodesWithIssues.Values.Any(x => x.MagicModeFilteredIssues.HasIssues);

        public bool IsOpen
        {
            get => _isOpen;
            // The change handler runs on every assignment, even when the value is unchanged, so
            // opening an already open mode recounts and refocuses the first issue.
            private set
            {
                SetProperty(ref _isOpen, value);
                OnIsOpenChanged();
            }
        }

        public ICommand NextCommand => _nextCommand ??= CreateCommand(UserAction.MagicModeNext, Next);

        public ICommand PreviousCommand => _previousCommand ??= CreateCommand(UserAction.MagicModePrevious, Previous);

        public ICommand CloseCommand => _closeCommand ??= CreateCommand(UserAction.MagicModeClose, Close);

        public void RegisterForFocusRequest(Action<IFocusableIssue> action)
        {
            _focusListeners.TryAdd(action);
        }

        public void NotifyNodeErrorsChanged(IBaseDataError errorInfo)
        {
            // A node with no issues is dropped. A node with issues is added once, and later
            // reports for the same ID keep the first stored object, because TryAdd ignores
            // duplicate keys.
            if (errorInfo.AllIssues.HasIssues)
            {
                _nodesWithIssues.TryAdd(errorInfo.ID, errorInfo);
            }
            else
            {
                _nodesWithIssues.Remove(errorInfo.ID);
            }

            ResetCount();
        }

        public void NotifyFieldFocusChanged(IPrimitiveBaseFieldViewModel field)
        {
            // Only a field that is gaining focus moves the cursor. The backing fields are written
            // directly, so no property change is raised and no focus listener runs. Next and
            // Previous then step from this field's first filtered issue, or from the field alone
            // if it has none.
            if (field is { HasFocus: true })
            {
                _focusedField = field;
                _focusedIssue = field.ErrorInfo.MagicModeFilteredIssues.FirstOrDefault();
            }
        }

        public void Previous()
        {
            if (HasError)
            {
                FocusedIssue = _model.FindPreviousIssue(_focusedIssue, _focusedField);
            }
        }

        public void Next()
        {
            if (HasError)
            {
                FocusedIssue = _model.FindNextIssue(_focusedIssue, _focusedField);
            }
        }

        public virtual void Open(CompletenessStage fixingIssuesForStage)
        {
            // The stage is set before IsOpen, so the change event, the recount and the log already
            // see it.
            FixingIssuesForStage = fixingIssuesForStage;
            IsOpen = true;
        }

        public virtual void Close()
        {
            FixingIssuesForStage = CompletenessStage.None;
            IsOpen = false;
        }

        private void OnIsOpenChanged()
        {
            // Subscribers are told first, then the count is rebuilt and focus moves. On close the
            // count becomes 0 and FocusFirstIssue does nothing.
            IsOpenChanged?.Invoke(this, EventArgs.Empty);
            ResetCount();
            FocusFirstIssue();

            _logger.LogInformation("Magic mode open: {isOpen}. There are {issueCount} issues for stage {stage}", _isOpen, _numIssues, _fixingIssuesForStage);
        }

        protected virtual void ResetCount()
        {
            // While open, this sums the filtered issue counts of all tracked nodes; nodes with 2
            // and 3 filtered issues give 5. While closed it is always 0.
            NumIssues = IsOpen ? _nodesWithIssues.Values.Sum(x => x.MagicModeFilteredIssues.Count) : 0;
        }

        private void FocusFirstIssue()
        {
            if (IsOpen && HasError)
            {
                FocusedIssue = _model.FindFirstIssue();
            }
        }

        public virtual void Destroy()
        {
            // Drops the focus listeners, so later focus changes reach no one.
            _focusListeners.Clear();
        }
    }
}
