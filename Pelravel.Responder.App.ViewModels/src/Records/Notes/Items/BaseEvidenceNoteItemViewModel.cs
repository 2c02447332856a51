/*
 * Base for note items that hold one piece of media evidence: Initialize stores the media note item
 * and builds a typed evidence view model for it. That view model gets an info object created from
 * the item's parent note and evidence item, and is destroyed along with this one.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;    

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public abstract class BaseEvidenceNoteItemViewModel<TEvidenceViewModel> : BaseNoteItemViewModel<IMediaNoteItem>, IEvidenceNoteItemViewModel
    where TEvidenceViewModel : BaseEvidenceItemViewModel
{
    protected BaseEvidenceNoteItemViewModel(ILogger<BaseEvidenceNoteItemViewModel<TEvidenceViewModel>> logger, IUiContext uiContext)
        : base(logger, uiContext)
    {
    }

    public override void Initialize(IMediaNoteItem model)
    {
        // The base call runs first so the shared model is stored before the evidence view model is
        // created.
        base.Initialize(model);
        MediaNoteItem = model;
        EvidenceItem = CreateEvidenceItemViewModel(model);
    }

    public IMediaNoteItem MediaNoteItem { get; private set; }

    public TEvidenceViewModel EvidenceItem { get; private set; }
    /// <summary>
    /// Exposes the same instance through the non-generic base type, so code that does not know
    /// TEvidenceViewModel can still reach it.
    /// </summary>
    public BaseEvidenceItemViewModel BaseEvidenceItem => EvidenceItem;
    private TEvidenceViewModel CreateEvidenceItemViewModel(IMediaNoteItem noteItem)
    {
        // The info is created first because the factory passes it into the evidence view model's
        // Initialize together with the evidence item.
        var info = _uiContext.CreateNoteEvidenceItemInfo(noteItem.Parent, noteItem.EvidenceItem);

        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<TEvidenceViewModel, IEvidenceItem, IEvidenceItemInfo>(noteItem.EvidenceItem, info);
    }

    public override void Destroy()
    {
        base.Destroy();
        EvidenceItem?.Destroy();
    }
}
