namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System;
    using Services.Form.Field;

    /// <summary>
    /// Model backing a <see cref="IForm"/> DateField
    /// </summary>
    /// <seealso cref="BasePrimitiveTextBoundFieldViewModel{DateOnly, IDateField}" />
    public class DateFieldViewModel :
        BasePrimitiveTextBoundFieldViewModel<DateOnly?, IDateField>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateFieldViewModel"/> class.
        /// </summary>
        /// <param name="dateField">The date field this instance is based on.</param>
        /// <param name="parentViewModel">The parent of this node.</param>
        /// <param name="formViewModelContext">The form context of this instance.</param>
        public DateFieldViewModel(
            IDateField dateField,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) :
            base(dateField, parentViewModel, formViewModelContext)
        {
        }
    }
}
