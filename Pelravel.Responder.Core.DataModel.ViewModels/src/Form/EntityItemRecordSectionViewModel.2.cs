/*
 * A record section that also embeds an entity search field and offers a command to clear the
 * linked entity. The injected search view model is initialised with this section, then appended to
 * the sub-fields the base creates. Visual state changes re-evaluate the remove command and refresh
 * the search's state, and Destroy tears the search down after the base.
 */
using DynamicData.Binding;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Value;
using Pelravel.Responder.Core.DataModel.Services.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity.Dialogs;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Collections.Generic;
using System.Windows.Input;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public class EntityItemRecordSectionViewModel : RecordSectionViewModel, IEntitySearchField
    {
        private ActionCommand _removeEntityCommand;

        public EntityItemRecordSectionViewModel(IRecordSection section, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext context, EntitySearchViewModel entitySearch, IVictimReceiptWorkflowViewModel victimReceiptWorkflow) : base(section, parentViewModel, context,
            victimReceiptWorkflow)
        {
            EntitySearch = entitySearch;
            // Set and initialised after the base constructor has run, receiving the context, the
            // section model and this view model.
            EntitySearch.Initialise(context, section, this);
        }

        
        protected override IList<IBaseFieldViewModel> CreateFields()
        {
            var subFields =  base.CreateFields();
            // Appended after the base sub-fields, so the search is the last entry.
            subFields.Add(EntitySearch);
            return subFields;
        }

        public EntitySearchViewModel EntitySearch { get; }

        /// <summary>
        /// Created on first access; its can-execute reads CanRemoveEntity at each query.
        /// </summary>
        public ICommand RemoveEntityCommand => _removeEntityCommand ?? (_removeEntityCommand = new ActionCommand(RemoveEntity, () => CanRemoveEntity));

        public bool CanRemoveEntity => IsEditable;

        /// <summary>
        /// CanRemoveEntity derives from IsEditable, so a visual state change must re-raise it,
        /// re-query the command and refresh the search view model.
        /// </summary>
        protected override void OnVisualStateChanged()
        {
            base.OnVisualStateChanged();
            RaisePropertyChanged(nameof(CanRemoveEntity));
            _removeEntityCommand?.RaiseCanExecuteChanged();
            EntitySearch?.RaiseStateChanges();
        }

        private void RemoveEntity()
        {
            // Removing the entity resets the section's field to its default value rather than
            // deleting the section.
            Field.ResetToDefault();
        }
        
        public override void Destroy()
        {
            base.Destroy();
            EntitySearch.Destroy();
        }
    }
}
