/*
 * Event data carrying the evidence item to add, with a settable ItemViewModel that the receiver
 * can fill in after construction.
 */
using System;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Records.ViewModels.Notes.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes;

public class AddItemAtPositionEventArgs : EventArgs
{
    public IEvidenceItem Item { get; }
    public IMediaNoteItemViewModel ItemViewModel { get; set; }

    public AddItemAtPositionEventArgs(IEvidenceItem item)
    {
        Item = item;
    }
}
