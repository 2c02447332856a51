/*
 * Builds the localized title and body for a delete confirmation of a note item by formatting a
 * resource string with the localized name of the media type. Items that are not media items get an
 * empty string for both, and the INoteItem overloads forward to the IMediaNoteItem ones after a
 * type test.
 */
using System;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public static class NoteItemExtensions
{
    public static string ToDeleteTitle(this INoteItem item)
    {
        if (item is IMediaNoteItem media)
        {
            return media.ToDeleteTitle();
        }
        // Non-media items, such as text, have no delete wording.
        return string.Empty;
    }

    public static string ToDeleteTitle(this IMediaNoteItem item)
    {
        string removeMediaTitle = Resources.Notes_RemoveMediaTitle;

        string mediaType = item.ToMediaType();

        return ToDeleteMessage(removeMediaTitle, mediaType);
    }

    public static string ToDeleteContent(this INoteItem item)
    {
        if (item is IMediaNoteItem media)
        {
            return media.ToDeleteContent();
        }
        return string.Empty;
    }
    
    public static string ToDeleteContent(this IMediaNoteItem item)
    {
        string removeMediaContent = Resources.Notes_RemoveMediaContent;
        
        string mediaType = item.ToMediaType();
        
        return ToDeleteMessage(removeMediaContent, mediaType);
    }

    public static string ToMediaType(this IMediaNoteItem item)
    {
        // None and File share the file wording. Any other enum value throws
        // ArgumentOutOfRangeException, so a new evidence type needs a case here.
        switch (item.EvidenceType)
        {
            case EvidenceType.Photo:
                return Resources.Notes_MediaPhoto;
            case EvidenceType.Audio:
                return Resources.Notes_MediaAudio;
            case EvidenceType.Video:
                return Resources.Notes_MediaVideo;
            case EvidenceType.None:
            case EvidenceType.File:
                return Resources.Notes_MediaFile;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private static string ToDeleteMessage(string message, string mediaType)
    {
        // The resource string is used as a composite format string, with the media type name
        // passed as argument {0}.
        return string.Format(message, mediaType);
    }
}
