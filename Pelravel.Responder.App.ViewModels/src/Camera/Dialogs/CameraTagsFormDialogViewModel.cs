/*
 * Dialog that loads a camera device's tag form and, on submit, attaches the entered tags to one
 * recording event. The device and event id arrive in the parameters built by
 * ShowCameraTagsFormDialog. OnShown stores the id, turns on the busy indicator and builds the form
 * inside the user session. OnSubmit sends the tags from Form to the tagging service and closes the
 * dialog once that call completes.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Core.Camera.Services.Tagging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Camera.Dialogs;

public class CameraTagsFormDialogViewModel : BaseSimpleFormDialogViewModel<CameraTagsFormViewModel, ICameraTagsForm>
{

    private readonly IUserSessionService _userSessionService;
    private readonly ICameraTaggingService _cameraTaggingService;
    private string? _eventId;

    public CameraTagsFormDialogViewModel(ILogger<CameraTagsFormDialogViewModel> logger,
                                         IUiContext uiContext,
                                         IUserSessionService userSessionService,
                                         ICameraTaggingService cameraTaggingService)
        : base(logger, uiContext, null)
    {
        _userSessionService = userSessionService;
        _cameraTaggingService = cameraTaggingService;
    }

    protected override UserAction SubmitAction
        => UserAction.SubmitCameraTagsForm;

    /// <summary>
    /// Returns false whatever the parameters are, so an existing instance is never reported as the
    /// target of a new navigation request.
    /// </summary>
    public override bool IsNavigationTarget(NavigationParameters p)
    {
        return false;
    }

    public override void OnShown(NavigationParameters p)
    {
        BusyIndicator.IsBusy = true;
        ICameraDevice device = p.Get<ICameraDevice>("Device");
        _eventId = p.Get<string>("RecordingEventId");
        _userSessionService.RunInSessionAsync(c => CreateFormAsync(device, c));
    }

    protected override void OnSubmit()
    {
        _userSessionService.RunInSessionAsync(AddTagsAsync);
    }

    protected override CameraTagsFormViewModel CreateSimpleForm(ICameraTagsForm form)
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CameraTagsFormViewModel, ICameraTagsForm>(form);
    }

    private async Task CreateFormAsync(ICameraDevice device, CancellationToken cancellationToken)
    {
        // Clears the busy flag that OnShown set once the form fetch has finished, whether it
        // succeeded or failed.
        try
        {
            InitialiseForm(await device.GetTagsFormAsync(cancellationToken));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to load the camera tags form");
        }
        finally
        {
            BusyIndicator.IsBusy = false;
        }
    }

    private async Task AddTagsAsync(CancellationToken cancellationToken)
    {
        // Close runs only after the tagging call completes, so the dialog stays open if
        // AddTagsAsync throws.
        await _cameraTaggingService.AddTagsAsync(_eventId!, Form.GetTags(), cancellationToken);
        Close();
    }
}
