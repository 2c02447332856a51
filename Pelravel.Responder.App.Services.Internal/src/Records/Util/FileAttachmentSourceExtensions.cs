/*
 * Maps the file attachment source enum between the media evidence model and the note gateway DTO
 * in both directions. A gallery import comes from the device and a file import from outside it.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Media = Pelravel.Responder.Core.Media;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class FileAttachmentSourceExtensions
{
    /// <summary>
    /// Any value other than the two listed throws ArgumentOutOfRangeException, so a member
    /// added to either enum needs a case here.
    /// </summary>
    public static FileAttachmentSource ConvertToNoteDto(this Media.Evidence.FileAttachmentSource evidenceItemSource) =>
        evidenceItemSource switch
        {
            Media.Evidence.FileAttachmentSource.GALLERY_IMPORT => FileAttachmentSource.Device,
            Media.Evidence.FileAttachmentSource.FILE_IMPORT => FileAttachmentSource.External,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceItemSource), evidenceItemSource, null)
        };

    /// <summary>
    /// Used when a downloaded FileAttachment is applied back onto an evidence item; unknown values
    /// throw in the same way.
    /// </summary>
    public static Media.Evidence.FileAttachmentSource ConvertFromNoteDto(this FileAttachmentSource evidenceItemSource) =>
        evidenceItemSource switch
        {
            FileAttachmentSource.Device => Media.Evidence.FileAttachmentSource.GALLERY_IMPORT,
            FileAttachmentSource.External => Media.Evidence.FileAttachmentSource.FILE_IMPORT,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceItemSource), evidenceItemSource, null)
        };
}
