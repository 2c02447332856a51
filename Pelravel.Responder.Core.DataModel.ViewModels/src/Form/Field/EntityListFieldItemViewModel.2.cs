using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    // Bit odd that the EntitySearchViewModel is on the list item 
    // and not on the ListFieldViewModel like other sections that
    // use EntitySearch.
    // This is so that the list items underlying child node filter criteria
    // can be automatically (by the EntitySearchViewModel) update
    // based on the properties of the ListFieldItem

    public class EntityListFieldItemViewModel : ListSectionItemViewModel, IEntitySearchField
    {
        public EntityListFieldItemViewModel(IListFieldItem listFieldItem, ListFieldViewModel parent,
            IFormViewModelContext formViewModelContext, EntitySearchViewModel entitySearch,
            IVictimReceiptWorkflowViewModel victimReceiptWorkflow)
            : base(listFieldItem, parent, formViewModelContext, victimReceiptWorkflow)
        {
            EntitySearch = entitySearch;
            EntitySearch.Initialise(formViewModelContext, listFieldItem, this);
        }

        /// <summary>
        /// Currently being used to Add Linked Entities, Parties, Victim Impact, Victim Injury Total
        /// </summary>
        public EntitySearchViewModel EntitySearch { get; }

        protected override IList<IBaseFieldViewModel> CreateFields()
        {
            var fields = base.CreateFields();

            fields.Add(EntitySearch);

            return fields;
        }

        public override IEnumerable<IFormContentViewModel> DisplayableContent
        {
            get
            {
                if (Parent is ListSectionViewModel)
                {
                    yield return ErrorInfo;
                }                

                foreach (var field in Fields)
                {
                    yield return field;
                }

                if (AddNewViewmodel != null)
                    yield return AddNewViewmodel; // Support for AddNewListFieldItemEntity
            }
        }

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
}
