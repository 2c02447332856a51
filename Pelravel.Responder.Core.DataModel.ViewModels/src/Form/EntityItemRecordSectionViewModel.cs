/*
 * Adds the linked entity's search view model to this record section's child fields, and passes
 * visual-state changes on to it and to the remove command so that both stay in step with
 * IsEditable. Removing the entity resets the section's field to its defaults. If the field already
 * holds its defaults, the reset happens at once; otherwise it happens only after the user confirms
 * in a delete dialog.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public class EntityItemRecordSectionViewModel : RecordSectionViewModel, IEntitySearchField
    {
        public EntityItemRecordSectionViewModel(IRecordSection section, ILogger<EntityItemRecordSectionViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext context,
            EntitySearchViewModel entitySearch, IVictimReceiptWorkflowViewModel victimReceiptWorkflow) : base(section, logger, parentViewModel, context, victimReceiptWorkflow)
        {
            EntitySearch = entitySearch;
            // The search receives the context, the section and this view model as soon as it is
            // injected.
            EntitySearch.Initialise(context, section, this);
        }

        protected override IList<IBaseFieldViewModel> CreateFields()
        {
            var result = base.CreateFields();
            // The search is appended after the base fields, so it is the last entry in the
            // returned list.
            result.Add(EntitySearch);
            return result;
        }
        public EntitySearchViewModel EntitySearch { get; }

        private ActionCommand _removeEntityCommand;
        /// <summary>
        /// The command is created on first access, and its can-execute check rereads
        /// CanRemoveEntity each time.
        /// </summary>
        public ICommand RemoveEntityCommand => _removeEntityCommand ?? (_removeEntityCommand = new ActionCommand(RemoveEntity, () => CanRemoveEntity));
        public bool CanRemoveEntity => IsEditable;

        protected override void OnVisualStateChanged()
        {
            base.OnVisualStateChanged();
            // CanRemoveEntity is computed from IsEditable and raises no notification of its own,
            // so both the property and the command are re-raised here.
            RaisePropertyChanged(nameof(CanRemoveEntity));
            _removeEntityCommand?.RaiseCanExecuteChanged();
            EntitySearch?.RaiseStateChanges();
        }

        private void RemoveEntity()
        {
            // A field at its defaults has nothing to lose, so it skips confirmation; otherwise the
            // dialog gets ResetField as its confirm callback and Label as the item name.
            if (Field.IsDefault)
                ResetField();
            else
                Context.DialogService.OpenDeleteItemDialog(ResetField, Label);
        }

        private void ResetField()
        {
            Field.ResetToDefault();
        }
        public override void Destroy()
        {
            base.Destroy();
 
            // The base section is destroyed first and the search last.
            EntitySearch.Destroy();
        }
    }
}
