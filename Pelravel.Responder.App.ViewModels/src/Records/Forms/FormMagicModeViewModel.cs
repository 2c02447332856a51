/*
 * Drives a guided mode that walks the user through a form's remaining validation issues, opening
 * and closing on messenger requests addressed to its form. Issue counts from the tracked nodes
 * feed UpdateState. UpdateState picks a FormMagicModeState: resolving local issues, starting or
 * following the form's online validation, or resolved. That state then drives the title, subtitle
 * and visibility flags the view binds to. A two-minute timer marks online checks as taking too
 * long and swaps in other text. Initialize must run before use, and Destroy detaches the
 * messenger, timer and online validation handlers.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Diagnostics.CodeAnalysis;
using DataModelResources = Pelravel.Responder.Core.DataModel.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public class FormMagicModeViewModel : MagicModeViewModel, IFormMagicModeViewModel,
    IParameterizedViewModel<ICompositeNodeViewModel>,
    IParameterizedViewModel<IFormExpandedViewModel>
{
    /// <summary>
    /// Created once with SetTakingTooLong as its callback and scheduled again whenever a new wait
    /// begins. It is disposed in Destroy.
    /// </summary>
    private readonly ITimer _takingTooLongTimer;
    private IFormExpandedViewModel? _formVm;

    private string? _titleText;
    private string? _subtitleText;

    private IMagicModeCompleteAction? _completeActionViewModel;

    /// <summary>
    /// Summed from every node's AllIssues in ResetCount. NumIssues instead counts the filtered
    /// issues shown in this mode, so it can differ from these counts.
    /// </summary>
    private int _numLocalIssues;
    private int _numOnlineIssues;

    private FormMagicModeState _formMagicModeState;
    /// <summary>
    /// Set first in Destroy, so any UpdateState or ResetCount that runs afterwards does nothing.
    /// </summary>
    private bool _isDestroyed;

    private bool _takingTooLong;
    /// <summary>
    /// Guards StartTakingTooLongTimer, so repeated calls during one wait don't restart the
    /// two-minute countdown.
    /// </summary>
    private bool _timerStarted;

    public FormMagicModeViewModel(ILogger<FormMagicModeViewModel> logger, IUiContext uiContext,
        ITimeProvider timeProvider) : base(logger, uiContext)
    {
        // Requests for every form arrive here, and OnMagicModeRequested filters them by form id.
        _uiContext.Messenger.Subscribe<MagicModeRequestMessage>(OnMagicModeRequested);
        _takingTooLongTimer = timeProvider.CreateForegroundTimer(SetTakingTooLong);
    }

    public void Initialize(IFormExpandedViewModel formViewModel)
    {
        _formVm = formViewModel;
        // Form! assumes FormModel is set. The cast below throws InvalidCastException if the view
        // model is not an ICompositeNodeViewModel.
        Form!.OnlineValidationManager.StateChanged += OnlineValidationManagerOnStateChanged;

        base.Initialize((ICompositeNodeViewModel)formViewModel);
    }

    public IForm? Form => _formVm?.FormModel;

    public IMagicModeCompleteAction? CompleteActionViewModel
    {
        get => _completeActionViewModel;
        private set
        {
            SetProperty(ref _completeActionViewModel, value);
        }
    }

    public FormMagicModeState FormMagicModeState
    {
        get => _formMagicModeState;
        private set
        {
            // The dependent flags are raised only when the state actually changes.
            // ShowCompleteAction and AreIssuesVisible depend on the state alone, so TakingTooLong
            // does not raise them.
            if (SetProperty(ref _formMagicModeState, value))
            {
                RaiseInfoChanges();

                RaisePropertyChanged(nameof(ShowCompleteAction));
                RaisePropertyChanged(nameof(AreIssuesVisible));
            }
        }
    }

    public bool TakingTooLong
    {
        get => _takingTooLong;
        private set
        {
            if (SetProperty(ref _takingTooLong, value))
            {
                RaiseInfoChanges();
            }
        }
    }

    /// <summary>
    /// Hidden once TakingTooLong is set, so the taking-longer text replaces the spinner.
    /// </summary>
    public bool ShowAwaitingOnlineSpinner =>
        (FormMagicModeState is FormMagicModeState.PendingOnline or FormMagicModeState.ValidatingOnline)
        && !TakingTooLong;

    public bool ShowTitleText => AreIssuesVisible
                                 || FormMagicModeState == FormMagicModeState.Resolved
                                 || TakingTooLong;

    public bool ShowSubtitleText => AreIssuesVisible
                                    || ShowAwaitingOnlineSpinner
                                    || TakingTooLong;

    public bool ShowCompleteAction => FormMagicModeState is FormMagicModeState.Resolved;

    /// <summary>
    /// HasFlag is true when every bit of the current state is also set in KnownIssues, so any state
    /// whose flags are a subset of KnownIssues shows issues.
    /// </summary>
    public bool AreIssuesVisible =>
        FormMagicModeState.KnownIssues.HasFlag(FormMagicModeState);

    public string? TitleText
    {
        get => _titleText;
        private set => SetProperty(ref _titleText, value);
    }

    public string? SubtitleText
    {
        get => _subtitleText;
        private set => SetProperty(ref _subtitleText, value);
    }

    private void OnMagicModeRequested(MagicModeRequestMessage message)
    {
        if (!Equals(_formVm?.FormId, message.FormId))
        {
            // Ignore; not intended for this form
        }
        else if (message.Open)
        {
            Open(message.CompletenessStage, message.CompleteAction);
        }
        else
        {
            Close(message.KeepOnlineValidationActive);
        }
    }

    private void Open(CompletenessStage nextStage, IMagicModeCompleteAction completeActionViewModel)
    {
        // Set before base.Open because UpdateState bails out while no complete action is present.
        CompleteActionViewModel = completeActionViewModel;

        base.Open(nextStage);

        UpdateText();
    }

    public override void Close()
    {
        CompleteActionViewModel = null;

        // Leaving the mode through this path always ends online validation and clears any
        // taking-too-long flag.
        UpdateStateToStopOnlineValidation();

        base.Close();
    }

    private void Close(bool keepOnlineValidationActive)
    {
        // When validation is kept active, only the action is cleared and the online validation
        // manager keeps running. UpdateState ignores its changes until Open supplies a new action.
        if (!keepOnlineValidationActive)
        {
            UpdateStateToStopOnlineValidation();
            Close();
        }
        else
        {
            CompleteActionViewModel = null;

            base.Close();
        }
    }

    private void OnlineValidationManagerOnStateChanged(object? sender, EventArgs e)
    {
        // State changes are run on the dispatcher. By the time UpdateState runs, the mode may
        // already be closed or destroyed, and its guards handle that.
        _ = _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    /// <summary>
    /// Totals the counts from every node with issues, then recomputes the state. For example, two
    /// nodes with 1 and 2 filtered issues give NumIssues 3.
    /// </summary>
    protected override void ResetCount()
    {
        if (_isDestroyed || Form == null)
        {
            return;
        }

        int offlineCount = 0;
        int onlineCount = 0;
        int numIncidentIssues = 0;

        foreach (var node in _nodesWithIssues.Values)
        {
            offlineCount += node.AllIssues.OfflineSubmitCount;
            onlineCount += node.AllIssues.OnlineErrorCount;
            numIncidentIssues += node.MagicModeFilteredIssues.Count;
        }

        _numLocalIssues = offlineCount;
        _numOnlineIssues = onlineCount;
        NumIssues = numIncidentIssues;

        UpdateState();
    }

    private void UpdateState()
    {
        // Decision order, with examples. NumIssues 0 with no local submit issues and online
        // support starts or follows online validation. NumIssues 3 with 3 online errors follows
        // the online results. NumIssues 3 with 1 online error means local issues remain, so the
        // state is ResolvingOffline.
        if (_isDestroyed || Form == null || CompleteActionViewModel == null)
        {
            // Nothing to do because this is not active
            return;
        }
        else if (NumIssues == 0)
        {
            // Offline validation fully complete, no need to validate online unless required
            if (_numLocalIssues == 0 && CompleteActionViewModel.SupportsOnlineValidation)
            {
                if (!Form.OnlineValidationManager.IsOnlineValidationActive)
                {
                    // Start online validation (only if not active; object preserved between presentations)
                    StartOnlineValidation();
                }
                else
                {
                    // Check status of existing online validation
                    UpdateStateFromOnlineValidation();
                }
            }
            else
            {
                // No issues and not required to validate online
                FormMagicModeState = FormMagicModeState.Resolved;
            }
        }
        else if (NumIssues == _numOnlineIssues)
        {
            // Only online issues remain
            UpdateStateFromOnlineValidation();
        }
        else
        {
            // Local issues remain, so any online wait is over and the taking-too-long flag is
            // cleared.
            FormMagicModeState = FormMagicModeState.ResolvingOffline;
            ResetTakingTooLongTimer();
        }

        UpdateText();
    }

    private void StartOnlineValidation()
    {
        // The timer starts before the manager is asked to validate, so the two-minute window
        // covers the whole wait.
        StartTakingTooLongTimer();
        FormMagicModeState = FormMagicModeState.PendingOnline;

        Form?.OnlineValidationManager?.StartOnlineValidation();
    }

    private void UpdateStateToStopOnlineValidation()
    {
        ResetTakingTooLongTimer();
        FormMagicModeState = FormMagicModeState.ResolvingOffline;

        Form?.OnlineValidationManager?.StopOnlineValidation();
    }

    /// <summary>
    /// While a check is pending, the timer keeps running and the state is ValidatingOnline with no
    /// known online errors, or KnownIssues with some. Once no check is pending, the timer is
    /// reset and the result is Resolved or KnownIssues.
    /// </summary>
    private void UpdateStateFromOnlineValidation()
    {
        if (Form!.OnlineValidationManager.IsPendingOnlineValidation)
        {
            StartTakingTooLongTimer();

            FormMagicModeState = _numOnlineIssues == 0
                ? FormMagicModeState.ValidatingOnline
                : FormMagicModeState.KnownIssues;
        }
        else
        {
            ResetTakingTooLongTimer();
            FormMagicModeState = _numOnlineIssues == 0
                ? FormMagicModeState.Resolved
                : FormMagicModeState.KnownIssues;
        }
    }

    private void UpdateText()
    {
        UpdateTitleText();
        UpdateSubtitleText();
    }

    private void UpdateTitleText()
    {
        // The taking-longer title is used only while the state is PendingOnline. In
        // ValidatingOnline the title still shows the issue count or the no-issues text.
        if (TakingTooLong && FormMagicModeState == FormMagicModeState.PendingOnline)
        {
            TitleText = Resources.Records_CheckingOnlineTakingLonger;
        }
        else if (AreIssuesVisible)
        {
            // NumIssues of 1 uses the singular format; any other count, such as 3, uses the plural
            // one.
            TitleText = NumIssues == 1
                ? string.Format(DataModelResources.DataModel_CountIssue, NumIssues)
                : string.Format(DataModelResources.DataModel_CountIssues, NumIssues);
        }
        else
        {
            TitleText = DataModelResources.DataModel_NoIssues;
        }
    }

    private void UpdateSubtitleText()
    {
        // Takes priority over the spinner and stage text. PendingOnline asks the user to try again
        // later, and any other state reports the slow check.
        if (TakingTooLong)
        {
            SubtitleText = (FormMagicModeState == FormMagicModeState.PendingOnline)
                ? Resources.Records_TryAgainLater
                : Resources.Records_CheckingOnlineTakingLonger;

            return;
        }

        if (ShowAwaitingOnlineSpinner)
        {
            SubtitleText = Resources.Records_CheckingOnline;

            return;
        }

        // Otherwise the text follows the stage being fixed, and any stage not listed gets no
        // subtitle.
        SubtitleText = FixingIssuesForStage switch
        {
            CompletenessStage.Issue => GetSubtitleForIssue(),
            CompletenessStage.Complete => DataModelResources.DataModel_ResolveStageComplete,
            CompletenessStage.Submit => Resources.Records_ResolveToSubmit,
            CompletenessStage.CompleteOrSubmit => GetSubtitleForCompleteOrSubmit(),
            _ => null
        };
    }

    private string GetSubtitleForCompleteOrSubmit()
        => FormMagicModeState switch
        {
            FormMagicModeState.ValidatingOnline => Resources.Records_CheckingOnline,
            FormMagicModeState.Resolved => string.Empty,
            _ => Resources.Records_ResolveToSubmit
        };

    private string GetSubtitleForIssue()
    {
        // Casts the form view model to IEditableFormViewModel, which throws if it doesn't
        // implement it. A Victim issue type selects the victim receipt text.
        return ((IEditableFormViewModel)_formVm!).FormInfo?.IssueType == IssueType.VictimReceipt
            ? DataModelResources.DataModel_ResolveStageIssueVictimReceipt
            : DataModelResources.DataModel_ResolveStageIssue;
    }

    private void StartTakingTooLongTimer()
    {
        if (!_timerStarted)
        {
            _timerStarted = true;

            _takingTooLongTimer.Schedule(TimeSpan.FromMinutes(2));
        }
    }

    private void ResetTakingTooLongTimer()
    {
        _timerStarted = false;
        TakingTooLong = false;

        _takingTooLongTimer.Stop();
    }

    private void SetTakingTooLong(object? state)
    {
        // Clears _timerStarted so a later wait can schedule the timer again. It then refreshes the
        // text, because the TakingTooLong setter does not update it.
        _timerStarted = false;
        TakingTooLong = true;

        UpdateText();
    }

    private void RaiseInfoChanges()
    {
        RaisePropertyChanged(nameof(ShowAwaitingOnlineSpinner));
        RaisePropertyChanged(nameof(ShowTitleText));
        RaisePropertyChanged(nameof(ShowSubtitleText));
    }

    [SuppressMessage("ReSharper", "DisposeOnUsingVariable",
        Justification = "Timers here are intended as reusable; not bound to lifetime of this instance")]
    public override void Destroy()
    {
        _isDestroyed = true;
        _uiContext.Messenger.Unsubscribe<MagicModeRequestMessage>(OnMagicModeRequested);
        _takingTooLongTimer.Dispose();

        if (Form != null)
        {
            Form.OnlineValidationManager.StateChanged -= OnlineValidationManagerOnStateChanged;
            // Stops any online validation still running after a close that kept it active.
            Form.OnlineValidationManager.StopOnlineValidation();
        }

        base.Destroy();
    }
}
