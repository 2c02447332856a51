/*
 * Keeps a suggesting text field's suggestions in step with a dependent field whose codes are
 * filtered by that field. The base class reads the codes through GetCodes, which here returns the
 * field's FilteredCodes. Each FilteredCodesChanged event queues GenerateCodes on the UI
 * dispatcher. The subscription made in the constructor is removed in Destroy.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class DependentSuggestingTextFieldViewModel : BaseSuggestingTextFieldViewModel<IDependentSuggestingTextField>
    {
        private readonly IDependentSuggestingTextField _primitiveField;

        public DependentSuggestingTextFieldViewModel(IDependentSuggestingTextField primitiveField,
            ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext) :
            base(primitiveField, parentViewModel, formViewModelContext)
        {
            _primitiveField = primitiveField;
            _primitiveField.FilteredCodesChanged += DependentChoiceFieldOnFilteredCodesChanged;
        }

        protected override IEnumerable<Code> GetCodes(IDependentSuggestingTextField choiceField)
        {
            return choiceField.FilteredCodes;
        }
        
        private void DependentChoiceFieldOnFilteredCodesChanged(object sender, System.EventArgs e)
        {
            // Regeneration is queued on the UI dispatcher instead of being run inside the event
            // handler.
            Context.UiDispatchService.InvokeAsync(GenerateCodes);
        }        
        
        public override void Destroy()
        {
            // Unsubscribing before base teardown stops the field's event from holding a reference
            // to this view model and calling GenerateCodes after it is destroyed.
            _primitiveField.FilteredCodesChanged -= DependentChoiceFieldOnFilteredCodesChanged;
            base.Destroy();
        }
    }
}
