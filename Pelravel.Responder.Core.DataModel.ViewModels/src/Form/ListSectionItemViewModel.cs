/*
 * Models one row of a list section as a section in its own right. It extends the list item with a
 * link to its parent section, an optional victim receipt workflow and presence information for the
 * row, and it tears these down with itself.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

/// <inheritdoc cref="ISectionViewModel" />
public class ListSectionItemViewModel
    : ListFieldItemViewModel
        , ISectionViewModel
        , IFormNavigationRoot
{
    /// <inheritdoc />
    public ListSectionItemViewModel(
        DataModel.Services.Form.Field.IListFieldItem listFieldItem,
        ILogger<ListSectionItemViewModel> logger,
        ListSectionViewModel parentViewModel,
        IFormViewModelContext formViewModelContext,
        IVictimReceiptWorkflowViewModel victimReceiptWorkflow = null)
        : base(listFieldItem, logger, parentViewModel, formViewModelContext)
    {
        ParentSection = parentViewModel;
        VictimReceiptWorkflow = victimReceiptWorkflow;
        // The workflow is optional; when one is given, it is initialised with this row's item
        // before use.
        VictimReceiptWorkflow?.Initialise(listFieldItem);

        // Presence for the row is derived from the parent section's presence document and the item
        // ID. The parent's PresenceInfo must therefore already exist when rows are created.
        var info = PresenceFormElement.ForListSectionItem(parentViewModel.PresenceInfo.PresenceDocumentInfo, listFieldItem.ID);
        PresenceInfo = new PresenceInfoViewModel(formViewModelContext, info);
    }

    /// <inheritdoc />
    public ListSectionViewModel ParentSection { get; }


    public PresenceInfoViewModel PresenceInfo { get; }
    /// <summary>
    /// True only when there is exactly one field and that field is a rich text editor; subclasses
    /// may override this.
    /// </summary>
    public virtual bool ContainsOnlyRichText => Fields.Count == 1 && Fields[0] is RichTextFieldViewModel;

    /// <inheritdoc />
    public IVictimReceiptWorkflowViewModel VictimReceiptWorkflow { get; }

    public override void Destroy()
    {
        // Base teardown runs first, then the workflow and the presence info held by this row.
        base.Destroy();

        VictimReceiptWorkflow?.Destroy();
        PresenceInfo.Destroy();
    }
}
