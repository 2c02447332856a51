/*
 * Names the enabled note kind: none, MediaCollection or FullNote.
 */
namespace Pelravel.Responder.Core.Configuration.Services;

public enum NoteType
{
    None,
    MediaCollection,
    FullNote,
}
