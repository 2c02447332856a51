/*
 * Declares BaseEvidenceItem with the same name and type as the evidence container interface, so
 * one property can satisfy both.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

/// <summary>
/// Interface for evidence NoteItems, allows parent NoteItem to access
/// evidence specific NoteItem properties.
/// </summary>
public interface IEvidenceNoteItemViewModel : INoteItemViewModel, IDestructible
{
    BaseEvidenceItemViewModel BaseEvidenceItem { get; }
}
