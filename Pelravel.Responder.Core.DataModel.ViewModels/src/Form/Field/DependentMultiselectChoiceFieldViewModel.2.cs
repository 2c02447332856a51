namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System;
    using System.Collections.Generic;
    using Configuration.Models.Shared.CodeTable;
    using Services.Form.Field;

    /// <summary>
    /// View model for <see cref="IDependentMultiselectChoiceField"/>.
    /// </summary>
    public class DependentMultiselectChoiceFieldViewModel : BaseMultiSelectChoiceFieldViewModel<IDependentMultiselectChoiceField>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependentMultiselectChoiceFieldViewModel"/> class.
        /// </summary>
        /// <param name="multiChoiceField">The multi-select choice field this model is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context of this instance.</param>
        public DependentMultiselectChoiceFieldViewModel(
            IDependentMultiselectChoiceField multiChoiceField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) :
            base(multiChoiceField, parentViewModel, formViewModelContext)
        {
            Field.FilteredCodesChanged += MultiChoiceFieldOnFilteredCodesChanged;
        }

        /// <inheritdoc />
        protected override IEnumerable<Code> GetCodes(IDependentMultiselectChoiceField choiceField)
        {
            return choiceField.FilteredCodes;
        }

        private void MultiChoiceFieldOnFilteredCodesChanged(object sender, EventArgs e)
        {
            // For scheduled config updates some inconsistent data could temporarily flow through.
            Context.UiDispatchService.InvokeAsync(GenerateCodes);
        }

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public override void Destroy()
        {
            Field.FilteredCodesChanged -= MultiChoiceFieldOnFilteredCodesChanged;
            base.Destroy();
        }
    }
}
