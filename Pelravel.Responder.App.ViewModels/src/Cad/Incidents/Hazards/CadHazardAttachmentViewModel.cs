/*
 * List entry for one premise hazard attachment. Initialize copies the name and comments into
 * bindable properties, creates an evidence-item view model for the media, and keeps the model and
 * the navigation context. The navigate command opens the attachment media viewer for the
 * attachment's hazard, in the region named by the stored context, and passes this item's evidence
 * id. Initialize must run before the command executes, since navigation reads the stored model,
 * the context and EvidenceItemViewModel.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;

public class CadHazardAttachmentViewModel : BaseLoggingViewModel, IParameterizedViewModel<ICadPremiseHazardAttachment, INavigationContext>
{
	private ActionCommandBase _navigateMediaViewerCommand;
	private ICadPremiseHazardAttachment _model;
	private INavigationContext _navigationContext;
	private string _attachmentName;
	private string _comments;
	private BaseEvidenceItemViewModel _evidenceItemViewModel;

	public CadHazardAttachmentViewModel(
		ILogger<CadHazardAttachmentViewModel> logger,
		IUiContext uiContext)
		: base(logger, uiContext)
	{
	}

	public string AttachmentName
	{
		get => _attachmentName;
		private set => SetProperty(ref _attachmentName, value);
	}

	public string Comments
	{
		get => _comments;
		private set => SetProperty(ref _comments, value);
	}

	public BaseEvidenceItemViewModel EvidenceItemViewModel
	{
		get => _evidenceItemViewModel;
		private set => SetProperty(ref _evidenceItemViewModel, value);
	}

	/// <summary>
	/// The command is created on first access and reused afterwards. It is tagged with the
	/// attachment media-viewer user action.
	/// </summary>
	public ICommand NavigateMediaViewerCommand => _navigateMediaViewerCommand
		??= CreateCommand(UserAction.NavigateAttachmentMediaViewer, NavigateMediaViewerAsync);

	public void Initialize(
		ICadPremiseHazardAttachment model,
		INavigationContext navigationContext)
	{
		_model = model;
		_navigationContext = navigationContext;
		AttachmentName = model.AttachmentName;
		Comments = model.Comments;
		EvidenceItemViewModel = _uiContext.CreateEvidenceItemViewModel(model.EvidenceItem, null);
	}

	public Task NavigateMediaViewerAsync()
	{
		// The hazard is passed, not the single attachment, so the viewer can page through all of
		// that hazard's attachments starting at this one.
		return _uiContext.NavigateAttachmentMediaViewer(_model.Hazard, _navigationContext.Region.Name, EvidenceItemViewModel.Id);
	}
}
