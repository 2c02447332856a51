/*
 * Maps the file attachment source enum between the evidence model and the generated notes gateway
 * model in both directions. FromDevice pairs with FromDevice and FromExternal pairs with
 * FromExternal.
 */
namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class FileAttachmentSourceExtensions
{
    public static Pelravel.Responder.Core.GatewayClients.Generated.Notes.FileAttachmentSource ConvertToNoteDto(this Pelravel.Responder.Core.Media.Evidence.FileAttachmentSource evidenceItemSource)
    {
        // Any other value, such as an integer cast to the enum, throws ArgumentOutOfRangeException
        // that carries the parameter name and the value.
        return evidenceItemSource switch
        {
            Pelravel.Responder.Core.Media.Evidence.FileAttachmentSource.FromDevice => Pelravel.Responder.Core.GatewayClients.Generated.Notes.FileAttachmentSource.FromDevice,
            Pelravel.Responder.Core.Media.Evidence.FileAttachmentSource.FromExternal => Pelravel.Responder.Core.GatewayClients.Generated.Notes.FileAttachmentSource.FromExternal,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceItemSource), evidenceItemSource, null)
        };
    }

    public static Pelravel.Responder.Core.Media.Evidence.FileAttachmentSource ConvertFromNoteDto(this Pelravel.Responder.Core.GatewayClients.Generated.Notes.FileAttachmentSource evidenceItemSource)
    {
        // The same two members map back, so a round trip through both methods returns the original
        // value. Any other value throws ArgumentOutOfRangeException.
        return evidenceItemSource switch
        {
            Pelravel.Responder.Core.GatewayClients.Generated.Notes.FileAttachmentSource.FromDevice => Pelravel.Responder.Core.Media.Evidence.FileAttachmentSource.FromDevice,
            Pelravel.Responder.Core.GatewayClients.Generated.Notes.FileAttachmentSource.FromExternal => Pelravel.Responder.Core.Media.Evidence.FileAttachmentSource.FromExternal,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceItemSource), evidenceItemSource, null)
        };
    }
}
