/*
 * Wraps one image attachment of a BOLO subject as a photo tile, adding the subject's title, the
 * image's pixel size and a command that opens the gallery preview at this photo. The factory
 * creates it and Initialize then sets it up. The command is built on first access and reused
 * afterwards.
 */
using System.Drawing;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.ViewModels.Bolo.Items;
using Pelravel.Responder.App.ViewModels.Bolo.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Bolo.Media;

public class BoloPhotoViewModel : EvidenceItemPhotoViewModel, IParameterizedViewModel<IBoloAttachment>
{
    private IBolo? _bolo;
    private ActionCommandBase? _navigateMediaPreviewCommand;

    public BoloPhotoViewModel(ILogger<BoloPhotoViewModel> logger, IUiContext uiContext, IImageSourceProvider imageSourceProvider) : base(logger, uiContext, imageSourceProvider)
    {
    }

    public string? SubjectTitle { get; private set; }
    public Size Size { get; private set; }
    public ICommand NavigateMediaPreviewCommand => _navigateMediaPreviewCommand ??= CreateCommand(UserAction.BoloMedia_PreviewPhoto, NavigateMediaPreview);

    public void Initialize(IBoloAttachment boloAttachment)
    {
        // The base initializer takes the evidence item; the gallery passes only attachments whose
        // EvidenceItem is set.
        Initialize(boloAttachment.EvidenceItem!, null);

        _bolo = boloAttachment.Subject.Bolo;

        // A missing width or height becomes 0, so an attachment without dimensions gives a Size of
        // 0 by 0.
        Size = new Size(boloAttachment.Width!.GetValueOrDefault(), boloAttachment.Height!.GetValueOrDefault());
        SubjectTitle = boloAttachment.Subject.GenerateTitle();
    }

    public void NavigateMediaPreview()
    {
        // Passes this photo's Id so the preview opens with it selected; Initialize must run first,
        // or _bolo is null.
        _uiContext.NavigationService.NavigateBoloMediaPreviewViewAsync(_bolo!, Id);
    }
}
