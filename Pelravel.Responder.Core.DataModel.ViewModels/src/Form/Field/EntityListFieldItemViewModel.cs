/*
 * Builds one list item that carries an entity search as an extra field after the base item's
 * fields. The search is initialised with this item in the constructor and appended in
 * CreateFields. DisplayableContent lists it after an error placeholder and the other fields. It is
 * refreshed on visual state changes and destroyed after the base item.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class EntityListFieldItemViewModel : ListSectionItemViewModel, IEntitySearchField
{
    public EntityListFieldItemViewModel(IListFieldItem listFieldItem, ILogger<EntityListFieldItemViewModel> logger,
        ListSectionViewModel parent, IFormViewModelContext formViewModelContext, EntitySearchViewModel entitySearch,
        IVictimReceiptWorkflowViewModel victimReceiptWorkflow) : base(listFieldItem, logger, parent,
        formViewModelContext, victimReceiptWorkflow)
    {
        EntitySearch = entitySearch;
        // Initialise receives this item, so the search view model holds a reference back to it.
        EntitySearch.Initialise(formViewModelContext, listFieldItem, this);
    }

    protected override IList<IBaseFieldViewModel> CreateFields()
    {
        IList<IBaseFieldViewModel> fields = base.CreateFields();
        // Appended last, so the search follows every base field in Fields and in
        // DisplayableContent.
        fields.Add(EntitySearch);
        return fields;
    }

    public override IEnumerable<IFormContentViewModel> DisplayableContent
    {
        get
        {
            // if this is the one & only item item of a repeatable entity list field, return an error info placeholder
            // so visual states can be maintained.
            if (Parent is ListSectionViewModel)
            {
                yield return ErrorInfo;
            }

            foreach (var item in Fields)
            {
                yield return item;
            }

            // When this is null, the sequence ends with the fields.
            if (AddNewViewmodel != null)
            {
                yield return AddNewViewmodel;
            }
        }
    }

    public EntitySearchViewModel EntitySearch { get; }

    protected override void OnVisualStateChanged()
    {
        base.OnVisualStateChanged();
        EntitySearch?.RaiseStateChanges();
    }

    public override void Destroy()
    {
        base.Destroy();
        EntitySearch.Destroy();
    }
}
