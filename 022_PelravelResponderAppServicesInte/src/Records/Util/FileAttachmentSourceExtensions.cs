/*
 * Maps the file attachment source enum between the media evidence model and the note gateway DTO
 * in both directions. Device and External each map to the member of the same name.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Media = Pelravel.Responder.Core.Media;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class FileAttachmentSourceExtensions
{
    /// <summary>
    /// Any value other than Device or External throws ArgumentOutOfRangeException, so a member
    /// added to either enum needs a case here.
    /// </summary>
    public static FileAttachmentSource ConvertToNoteDto(this Media.Evidence.FileAttachmentSource evidenceItemSource) =>
        evidenceItemSource switch
        {
            Media.Evidence.FileAttachmentSource.Device => FileAttachmentSource.Device,
            Media.Evidence.FileAttachmentSource.External => FileAttachmentSource.External,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceItemSource), evidenceItemSource, null)
        };

    /// <summary>
    /// Used when a downloaded FileAttachment is applied back onto an evidence item; unknown values
    /// throw in the same way.
    /// </summary>
    public static Media.Evidence.FileAttachmentSource ConvertFromNoteDto(this FileAttachmentSource evidenceItemSource) =>
        evidenceItemSource switch
        {
            FileAttachmentSource.Device => Media.Evidence.FileAttachmentSource.Device,
            FileAttachmentSource.External => Media.Evidence.FileAttachmentSource.External,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceItemSource), evidenceItemSource, null)
        };
}
