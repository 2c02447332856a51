namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using Configuration.Models.Shared.CodeTable;
    using Configuration.Models.Shared.FieldTypes.Impl;
    using DataModel.Services.Form.Field;
    using Data;

    /// <summary>
    /// A view model representing the <see cref="ISuggestingTextField"/>.
    /// </summary>
    public class BaseSuggestingTextFieldViewModel<TField> :
        BaseCodeFieldViewModel<string, TField>
        where TField : class, ISuggestingTextField
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseSuggestingTextFieldViewModel{TField}"/> class.
        /// </summary>
        /// <param name="primitiveField">The field service associated with this this viewmodel.</param>
        /// <param name="parentViewModel">The parent viewmodel.</param>
        /// <param name="formViewModelContext">The form context.</param>
        public BaseSuggestingTextFieldViewModel(TField primitiveField, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
        }
        
        /// <summary>
        /// Gets the current text field type case.
        /// </summary>
        public TextFieldTypeCase TextFieldTypeCase => Field.TextFieldTypeCase;

        /// <inheritdoc/>
        protected override CodeViewModel ToCodeViewModel(Code code, TField field)
        {
            CodeViewModel result = code.ToCodeViewModel(field);
            return string.IsNullOrEmpty(result?.PrimaryLabel) ? null : result;
        }
    }
}
