namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System;
    using System.Collections.Generic;
    using Configuration.Models.Shared.CodeTable;
    using Services.Form.Field;

    /// <summary>
    /// View model for <see cref="IDependentMultiselectSuggestingTextField"/>.
    /// </summary>
    public class DependentMultiselectSuggestingTextFieldViewModel : BaseMultiselectSuggestingTextFieldViewModel<IDependentMultiselectSuggestingTextField>
    {
        private readonly IDependentMultiselectSuggestingTextField _primitiveField;

        /// <summary>
        /// Initializes a new instance of the <see cref="DependentMultiselectSuggestingTextFieldViewModel"/> class.
        /// </summary>
        /// <param name="primitiveField">The dependent multi-select suggesting text field this model is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context of this instance.</param>
        public DependentMultiselectSuggestingTextFieldViewModel(
            IDependentMultiselectSuggestingTextField primitiveField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
            _primitiveField = primitiveField;
            _primitiveField.FilteredCodesChanged += DependentChoiceFieldOnFilteredCodesChanged;
        }

        /// <inheritdoc />
        protected override IEnumerable<Code> GetCodes(IDependentMultiselectSuggestingTextField codeField)
        {
            return codeField.FilteredCodes;
        }

        private void DependentChoiceFieldOnFilteredCodesChanged(object sender, EventArgs e)
        {
            // For scheduled config updates some inconsistent data could temporarily flow through.
            Context.UiDispatchService.InvokeAsync(GenerateCodes);
        }

        /// <inheritdoc />
        public override void Destroy()
        {
            _primitiveField.FilteredCodesChanged -= DependentChoiceFieldOnFilteredCodesChanged;
            base.Destroy();
        }
    }
}
