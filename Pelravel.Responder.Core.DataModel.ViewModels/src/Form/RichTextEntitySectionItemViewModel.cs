/*
 * Presents one narrative item in a list section; its metadata decides whether the item may be
 * deleted or switched to another narrative type. The change-type menu is built lazily from the
 * parent section's item types, excluding the current type. Each menu entry's command calls
 * UpdateType on the field. When the metadata reports an update, the cached menu is dropped, and
 * the dependent properties and the remove command are re-raised on the UI dispatcher.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

using Entity;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

public class RichTextEntitySectionItemViewModel : ListSectionItemViewModel
{
    private readonly IRichTextSectionMeta _richTextSectionMeta;
    private List<MenuItemViewModel> _types;

    public RichTextEntitySectionItemViewModel(IListFieldItem listFieldItem, ILogger<RichTextEntitySectionItemViewModel> logger,
        ListSectionViewModel parentViewModel, IFormViewModelContext formViewModelContext, IVictimReceiptWorkflowViewModel victimReceiptWorkflow = null)
        : base(listFieldItem, logger, parentViewModel, formViewModelContext, victimReceiptWorkflow)
    {
        _richTextSectionMeta = listFieldItem.RichTextSectionMeta;
        if (_richTextSectionMeta is not null)
        {
            _richTextSectionMeta.Updated += RichTextSectionMetaOnWhenUpdatedChanged;
        }
        else
        {
            // Without metadata the item still works: type change and removal default to allowed
            // whenever the item is editable.
            _logger.LogWarning("Rich text entity {masterEntity} found without rich text meta", listFieldItem.GetMasterEntity());
        }
    }

    /// <summary>
    /// Cached until RaiseChanges clears it. If the parent section or its item types are null, the
    /// result is null, so the menu is attempted again on the next read.
    /// </summary>
    public IReadOnlyList<MenuItemViewModel> EditTypes => _types ??= ParentSection?.ItemTypes?.Where(x => !Equals(x.Id, _richTextSectionMeta?.NarrativeTypeId)).Select(CreateChangeTypeMenuItem).ToList();

    /// <summary>
    /// Requires an editable item, metadata that permits type changes (or no metadata), and at least
    /// one other type to switch to.
    /// </summary>
    public bool CanChangeType => IsEditable && (_richTextSectionMeta?.CanUpdateType ?? true) && EditTypes is {Count: > 0};

    public DateTimeOffset? CreatedDateTime => _richTextSectionMeta?.WhenCreated;

    public DateTimeOffset? WhenUpdatedDateTime => _richTextSectionMeta?.WhenUpdated;

    public override bool CanRemoveItem => IsEditable && (_richTextSectionMeta?.CanDelete ?? true);

    private void RichTextSectionMetaOnWhenUpdatedChanged(object sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(RaiseChanges);
    }

    private void RaiseChanges()
    {
        // The cache is cleared before EditTypes is raised, so bindings read a menu built from the
        // updated metadata.
        _types = null;
        RaisePropertyChanged(nameof(CanChangeType));
        RaisePropertyChanged(nameof(EditTypes));
        RaisePropertyChanged(nameof(WhenUpdatedDateTime));

        RaiseRemoveItemCanExecuteChanged();
        RaisePropertyChanged(nameof(CanRemoveItem));
    }

    private MenuItemViewModel CreateChangeTypeMenuItem(IListFieldItemType itemType)
    {
        return new MenuItemViewModel(_uiContext.LoggerFactory.CreateLogger<MenuItemViewModel>(), _uiContext, itemType.Label, CreateCommand(UserAction.ChangeEntityType,
            () => Field?.UpdateType(itemType)));
    }

    public override void Destroy()
    {
        if (_richTextSectionMeta is not null)
        {
            _richTextSectionMeta.Updated -= RichTextSectionMetaOnWhenUpdatedChanged;
        }

        base.Destroy();
    }
}
