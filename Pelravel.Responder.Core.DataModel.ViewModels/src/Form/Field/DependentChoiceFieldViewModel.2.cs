namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System;
    using System.Collections.Generic;
    using Configuration.Models.Shared.CodeTable;
    using Services.Form.Field;

    /// <summary>
    /// View model for <see cref="IDependentChoiceField"/>.
    /// </summary>
    public class DependentChoiceFieldViewModel : BaseChoiceFieldViewModel<IDependentChoiceField>
    {
        private readonly IDependentChoiceField _dependentChoiceField;

        /// <summary>
        /// Initializes a new instance of the <see cref="DependentChoiceFieldViewModel"/> class.
        /// </summary>
        /// <param name="dependentChoiceField">The dependent choice field this instance is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context of this instance.</param>
        public DependentChoiceFieldViewModel(
            IDependentChoiceField dependentChoiceField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) :
            base(dependentChoiceField, parentViewModel, formViewModelContext)
        {
            _dependentChoiceField = dependentChoiceField;
            _dependentChoiceField.FilteredCodesChanged += DependentChoiceFieldOnFilteredCodesChanged;
        }

        /// <inheritdoc />
        protected override IEnumerable<Code> GetCodes(IDependentChoiceField choiceField)
        {
            return choiceField.FilteredCodes;
        }

        private void DependentChoiceFieldOnFilteredCodesChanged(object sender, EventArgs e)
        {
            // For scheduled config updates some inconsistent data could temporarily flow through.
            Context.UiDispatchService.InvokeAsync(GenerateCodes);
        }

        /// <inheritdoc />
        public override void Destroy()
        {
            _dependentChoiceField.FilteredCodesChanged -= DependentChoiceFieldOnFilteredCodesChanged;
            base.Destroy();
        }
    }
}
