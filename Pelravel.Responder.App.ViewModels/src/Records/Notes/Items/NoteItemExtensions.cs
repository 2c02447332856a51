/*
 * Maps note and evidence models to the matching view model types and builds the text shown when
 * asking to remove attached media. Note items split into media and text. Media note items and
 * evidence items then pick a view model by EvidenceType. For a note, the info panel is created
 * first and passed into the evidence view model. The delete helpers turn the item's type into a
 * localized media word and choose singular, plural, note or collection wording from the reference
 * count and note type. Any type not listed throws ArgumentOutOfRangeException.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public static class NoteItemExtensions
{
    public static INoteItemViewModel CreateNoteItemViewModel(this IUiContext uiContext, INoteItem noteItem)
    {
        // Media is matched before text; an item that is neither throws.
        switch (noteItem)
        {
            case IMediaNoteItem mediaModel:
                return uiContext.CreateEvidenceNoteItemViewModel(mediaModel);

            case ITextNoteItem textModel:
                return uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteItemTextViewModel, ITextNoteItem>(textModel);

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public static IEvidenceNoteItemViewModel CreateEvidenceNoteItemViewModel(this IUiContext uiContext, IMediaNoteItem mediaNoteItem)
    {
        IEvidenceNoteItemViewModel itemViewModel;
        switch (mediaNoteItem.EvidenceType)
        {
            // File, Unknown and Pdf share the file note item view model here, while
            // CreateEvidenceItemViewModel below gives Pdf its own view model.
            case EvidenceType.File:
            case EvidenceType.Unknown:
            case EvidenceType.Pdf:
                itemViewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteItemFileViewModel, IMediaNoteItem>(mediaNoteItem);
                break;

            case EvidenceType.Photo:
                itemViewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteItemPhotoViewModel, IMediaNoteItem>(mediaNoteItem);
                break;

            case EvidenceType.Audio:
                itemViewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteItemAudioViewModel, IMediaNoteItem>(mediaNoteItem);
                break;

            case EvidenceType.Video:
                itemViewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteItemVideoViewModel, IMediaNoteItem>(mediaNoteItem);
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return itemViewModel;
    }

    public static BaseEvidenceItemViewModel CreateEvidenceItemViewModel(this IUiContext uiContext,
                                                                        IEvidenceItem item,
                                                                        IEvidenceItemInfo info)
    {
        BaseEvidenceItemViewModel viewModel;

        // Unknown is shown with the plain file view model, not the video one. The info
        // object is passed in with the item for every type.
        switch (item.EvidenceType)
        {   
            case EvidenceType.File:
            case EvidenceType.Unknown:
                viewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<EvidenceItemFileViewModel, IEvidenceItem, IEvidenceItemInfo>(item, info);
                break;

            case EvidenceType.Photo:
                viewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<EvidenceItemPhotoViewModel, IEvidenceItem, IEvidenceItemInfo>(item, info);
                break;

            case EvidenceType.Audio:
                viewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<EvidenceItemAudioViewModel, IEvidenceItem, IEvidenceItemInfo>(item, info);
                break;

            case EvidenceType.Video:
                viewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<EvidenceItemVideoViewModel, IEvidenceItem, IEvidenceItemInfo>(item, info);
                break;

            case EvidenceType.Pdf:
                viewModel = uiContext.ParameterizedViewModelFactory.CreateViewModel<EvidenceItemPdfFileViewModel, IEvidenceItem, IEvidenceItemInfo>(item, info);
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return viewModel;
    }

    public static BaseEvidenceItemViewModel CreateNoteEvidenceItemViewModel(this IUiContext uiContext,
                                                                            Services.Records.Model.Note.INote note,
                                                                            IEvidenceItem item)
    {
        // The note-specific info panel is built first, so the evidence view model receives it as
        // its IEvidenceItemInfo.
        var info = CreateNoteEvidenceItemInfo(uiContext, note, item);

        return CreateEvidenceItemViewModel(uiContext, item, info);
    }

    public static NoteEvidenceItemInfoViewModel CreateNoteEvidenceItemInfo(this IUiContext uiContext,
                                                                           Services.Records.Model.Note.INote note,
                                                                           IEvidenceItem item)
    {
        return uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteEvidenceItemInfoViewModel, Services.Records.Model.Note.INote, IEvidenceItem>(note, item);
    }

    public static string ToDeleteTitle(this BaseEvidenceItemViewModel item)
    {
        // The title is the localized remove-media title formatted with the media word from
        // ToMediaType.
        string message = Properties.Resources.Notes_RemoveMediaTitle;
        var mediaType = item.ToMediaType();

        return ToDeleteMessage(message, mediaType);
    }

    public static string ToDeleteContent(this BaseEvidenceItemViewModel item, int referenceCount, NoteType noteType)
    {
        var mediaType = item.ToMediaType();

        // A count of one or less, including zero or negative, takes the singular wording. For
        // example, a photo used once in a collection note gets the singular collection message
        // with only the media word.
        if (referenceCount <= 1)
        {
            return ToDeleteContentSingular(mediaType, noteType);
        }

        // With more than one reference the count is formatted in as well. For example, a video
        // used by 3 entries of a normal note formats the note message with the video word and 3.
        var message = noteType switch
        {
            NoteType.MediaCollection => Properties.Resources.Notes_RemoveMediaContentCollection,
            _ => Properties.Resources.Notes_RemoveMediaContent
        };

        return string.Format(message, mediaType, referenceCount);
    }

    public static string ToDeleteContentSingular(string mediaType, NoteType noteType)
    {
        var message = noteType switch
        {
            NoteType.MediaCollection => Properties.Resources.Notes_RemoveMediaContentSingularCollection,
            _ => Properties.Resources.Notes_RemoveMediaContentSingular,
        };

        return ToDeleteMessage(message, mediaType);
    }

    /// <summary>
    /// Photo, audio and video get their own word; Unknown, File and Pdf all read as a
    /// file. Any other type throws, which also makes the delete title and content helpers throw.
    /// </summary>
    public static string ToMediaType(this BaseEvidenceItemViewModel item) => item.EvidenceItem.ToMediaType();

    public static string ToMediaType(this IEvidenceItem evidenceItem)
    {
        string mediaType;
        switch (evidenceItem.EvidenceType)
        {
            case EvidenceType.Photo:
                mediaType = Properties.Resources.Notes_MediaPhoto;
                break;

            case EvidenceType.Audio:
                mediaType = Properties.Resources.Notes_MediaAudio;
                break;

            case EvidenceType.Video:
                mediaType = Properties.Resources.Notes_MediaVideo;
                break;

            case EvidenceType.Unknown:
            case EvidenceType.File:
            case EvidenceType.Pdf:
                mediaType = Properties.Resources.Notes_MediaFile;
                break;

            default:
                throw new System.ArgumentOutOfRangeException();
        }

        return mediaType;
    }

    /// <summary>
    /// Formats with the media word as the only argument, so the message must expect just that one
    /// value.
    /// </summary>
    private static string ToDeleteMessage(string message, string mediaType)
    {
        return string.Format(message, mediaType);
    }
}
