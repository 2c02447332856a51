/*
 * Event data for an evidence item that is fixed at construction, plus a settable view model left
 * for the handler to fill.
 */
using System;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public class AddItemAtPositionEventArgs : EventArgs
{
    public IEvidenceItem Item { get; }

    public IEvidenceItemViewModel ItemViewModel { get; set; }

    public AddItemAtPositionEventArgs(IEvidenceItem item)
    {
        Item = item;
    }
}
