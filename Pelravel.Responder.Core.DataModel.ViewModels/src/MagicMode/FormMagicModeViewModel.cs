/*
 * Runs the magic-mode panel for one editable form. It listens on the shared messenger for
 * MagicModeRequestMessage and acts only on messages whose FormId matches the form passed to
 * Initialize, opening or closing to match the request. Opening stores the completion action, picks
 * a subtitle for the requested completeness stage, and then passes the stage to the base class.
 * The constructor subscribes and Destroy unsubscribes, so Destroy must be called to release the
 * handler.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

public class FormMagicModeViewModel : MagicModeViewModel, IFormMagicModeViewModel, IMagicModeViewModel, IRequestIssueFocus, IDestructible, IParameterizedViewModel<IEditableFormViewModel>
{
    private IEditableFormViewModel _formVm = null!;
    private string? _subtitleText;
    private IMagicModeCompleteAction? _completeActionViewModel;
    private bool _showCompleteAction;
    private readonly IUiContext _context;

    public FormMagicModeViewModel(ILogger<FormMagicModeViewModel> logger, IUiContext context)
        : base(logger)
    {
        _context = context;
        // This subscription stays active until Destroy removes the same handler.
        _context.Messenger.Subscribe<MagicModeRequestMessage>(OnMagicModeRequested);
    }

    public void Initialize(IEditableFormViewModel formViewModel)
    {
        _formVm = formViewModel;
        base.Initialize(formViewModel);
    }

    public IMagicModeCompleteAction? CompleteActionViewModel
    {
        get
        {
            return _completeActionViewModel;
        }
        set
        {
            SetProperty(ref _completeActionViewModel, value);
        }
    }

    public bool ShowCompleteAction
    {
        get
        {
            return _showCompleteAction;
        }
        set
        {
            SetProperty(ref _showCompleteAction, value);
        }
    }

    public string? SubtitleText
    {
        get
        {
            return _subtitleText;
        }
        set
        {
            SetProperty(ref _subtitleText, value);
        }
    }

    private void OnMagicModeRequested(MagicModeRequestMessage message)
    {
        // object.Equals tolerates nulls. Until Initialize runs, _formVm is null, so only a message
        // whose FormId is also null matches.
        if (object.Equals(_formVm?.FormId, message.FormId))
        {
            if (message.Open)
            {
                Open(message.CompletenessStage, message.CompleteAction);
            }
            else
            {
                Close();
            }
        }
    }

    private void Open(CompletenessStage nextStage, IMagicModeCompleteAction? completeActionViewModel)
    {
        // The action is stored before base.Open, so it is already set when the base class opens.
        CompleteActionViewModel = completeActionViewModel;
        // Any stage not listed here leaves the subtitle null.
        SubtitleText = nextStage switch
        {
            CompletenessStage.Issue => GetSubtitleForIssue(),
            CompletenessStage.Complete => Resources.DataModel_ResolveStageComplete,
            CompletenessStage.Submit => Resources.DataModel_ResolveStageSubmit,
            _ => null
        };
        base.Open(nextStage);
    }

    public override void Close()
    {
        // Clearing the action first means a closed panel keeps no completion action.
        CompleteActionViewModel = null;
        base.Close();
    }

    protected override void ResetCount()
    {
        base.ResetCount();
        // This is true only while the panel is open with zero issues. With 2 issues, or when
        // closed, it is false.
        ShowCompleteAction = IsOpen && NumIssues == 0;
    }

    private string GetSubtitleForIssue()
    {
        // Case reports get fixed text. Other forms get the form's Name inserted into the format
        // string.
        return (_formVm.Category == FormCategory.CaseReport)
            ? Resources.DataModel_ResolveStageIssueCaseReport
            : string.Format(Resources.DataModel_ResolveStageIssue, ((INodeViewModel)_formVm).Name);
    }

    public override void Destroy()
    {
        // The handler is removed before base teardown.
        _context.Messenger.Unsubscribe<MagicModeRequestMessage>(OnMagicModeRequested);
        base.Destroy();
    }
}
