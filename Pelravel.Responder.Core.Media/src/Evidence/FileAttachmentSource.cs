/*
 * Where an imported file came from, with its serialized names fixed by EnumMember.
 */
using System.Runtime.Serialization;
namespace Pelravel.Responder.Core.Media.Evidence;

public enum FileAttachmentSource
{
    [EnumMember(Value = "FILE_IMPORT")]
    FILE_IMPORT,
    [EnumMember(Value = "GALLERY_IMPORT")]
    GALLERY_IMPORT
}
