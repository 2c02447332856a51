/*
 * Details panel for an evidence item: a title, a labelled command to go to its parent, the item,
 * its display fields and an open flag that the view can set.
 */
using System.Windows.Input;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public interface IEvidenceItemInfo : IDestructible
{
    string Title { get; }
    string NavigateToParentLabel { get; }
    ICommand NavigateToParentCommand { get; }
    IEvidenceItem EvidenceItem { get; }
    DisplayFieldCollection Fields { get; }
    bool IsOpen { get; set; }
}
