/*
 * Tracks magic mode for one form tree and steps the user through its validation issues. Nodes
 * report their errors through NotifyNodeErrorsChanged, which keeps a set keyed by error ID. That
 * set supplies the issue count and decides whether navigation runs at all. Next and Previous hand
 * the current issue and field to the tree-walking extensions on the model given to Initialize, so
 * Initialize must come first. Each newly focused issue is pushed to the registered focus
 * listeners, and opening or closing recounts issues and refocuses the first one.
 */
using Microsoft.Extensions.Logging;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

public class MagicModeViewModel : ViewModelBase, IMagicModeViewModel, IRequestIssueFocus, IDestructible, IParameterizedViewModel<ICompositeNodeViewModel>
{
    private readonly ILogger<MagicModeViewModel> _logger;
    /// <summary>
    /// Keyed by error ID, and holds only errors that currently report issues.
    /// </summary>
    private readonly Dictionary<string, IBaseDataError> _nodesWithIssues = new();
    private readonly List<Action<IFocusableIssue?>> _focusListeners;
    /// <summary>
    /// NA while closed. Open sets it before IsOpen, so the log written on opening reports the new
    /// stage.
    /// </summary>
    private CompletenessStage _fixingIssuesForStage = CompletenessStage.NA;
    private bool _isOpen;
    private int _numIssues;
    private IssueViewModel? _focusedIssue;
    private IBaseFieldViewModel? _focusedField;
    private ICompositeNodeViewModel? _model;

    private ActionCommand? _nextCommand;
    private ActionCommand? _previousCommand;
    private ActionCommand? _closeCommand;

    public MagicModeViewModel(ILogger<MagicModeViewModel> logger)
    {
        _logger = logger;
        _focusListeners = new List<Action<IFocusableIssue?>>();
    }

    public void Initialize(ICompositeNodeViewModel model)
    {
        _model = model;
    }
    
    public IssueViewModel? FocusedIssue
    {
        get => _focusedIssue;
        // The focused field is taken from the issue's ParentField, so the next Next or Previous
        // starts from there; null clears both. Listeners are invoked even when the new issue
        // equals the old one.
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
        private set => SetProperty(ref _numIssues, value);
    }

    /// <summary>
    /// Next and Previous do nothing unless some tracked error reports HasError.
    /// </summary>
    private bool HasError => _nodesWithIssues.Values.Any(x => x.HasError);
    
    public bool IsOpen
    {
        get => _isOpen;
        private set
        {
            // OnIsOpenChanged runs even when the value is unchanged, so opening an already open
            // mode still recounts and refocuses the first issue.
            SetProperty(ref _isOpen, value);
            OnIsOpenChanged();
        }
    }
    
    /// <summary>
    /// Each command is created on first access and reused afterwards.
    /// </summary>
    public ICommand NextCommand => _nextCommand ??= new ActionCommand(Next);
    public ICommand PreviousCommand => _previousCommand ??= new ActionCommand(Previous);
    public ICommand CloseCommand => _closeCommand ??= new ActionCommand(Close);

    public void RegisterForFocusRequest(Action<IFocusableIssue?> action)
    {
        _focusListeners.TryAdd(action);
    }
    
    public void NotifyNodeErrorsChanged(IBaseDataError errorInfo)
    {
        if (errorInfo.HasIssues)
        {
            // TryAdd keeps the first instance stored for an ID; a later instance with that ID is
            // ignored until the entry is removed.
            _nodesWithIssues.TryAdd(errorInfo.ID, errorInfo);
        }
        else
        {
            _nodesWithIssues.Remove(errorInfo.ID);
        }

        ResetCount();
    }

    public void NotifyFieldFocusChanged(IPrimitiveBaseFieldViewModel? field)
    {
        // Writes the backing fields directly, so focus set by the user raises no property change
        // and no focus request. It still becomes the starting point for the next Next or Previous.
        // Losing focus leaves the previous position unchanged.
        if (field is { HasFocus: true })
        {
            _focusedField = field;
            _focusedIssue = field.ErrorInfo.SeverityFilteredIssues.FirstOrDefault();
        }
    }

    public void Previous()
    {
        if (!HasError)
        {
            return;
        }

        // _model stays null until Initialize is called.
        FocusedIssue = _model.FindPreviousIssue(_focusedIssue, _focusedField);
    }

    public void Next()
    {
        if (!HasError)
        {
            return;
        }

        FocusedIssue = _model.FindNextIssue(_focusedIssue, _focusedField);
    }

    public virtual void Open(CompletenessStage fixingIssuesForStage)
    {
        FixingIssuesForStage = fixingIssuesForStage;
        IsOpen = true;
    }

    public virtual void Close()
    {
        FixingIssuesForStage = CompletenessStage.NA;
        IsOpen = false;
    }

    private void OnIsOpenChanged()
    {
        IsOpenChanged?.Invoke(this, EventArgs.Empty);
        // The recount runs before focusing and logging, so the log reports the count for the new
        // state. When closed the count becomes 0 and no issue is focused.
        ResetCount();
        FocusFirstIssue();
        _logger.LogInformation("Magic mode open: {isOpen}. There are {issueCount} issues for stage {stage}", _isOpen, _numIssues, _fixingIssuesForStage);
    }

    protected virtual void ResetCount()
    {
        // Sums the severity-filtered issues of the tracked errors: two nodes with 2 and 3 issues
        // give 5.
        NumIssues = IsOpen ? _nodesWithIssues.Values.Sum(x => x.SeverityFilteredIssues.Count) : 0;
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
        // Listeners are dropped, so later focus changes reach no one.
        _focusListeners.Clear();
    }

    public event EventHandler? IsOpenChanged;
}
