/*
 * A view model for a plain string field that exposes whether the field is multiline and its text
 * case setting, both read straight from the field.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class TextFieldViewModel : BasePrimitiveFieldViewModel<string, ITextField>
    {
        public TextFieldViewModel(ITextField textField, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) : base(textField, parentViewModel, formViewModelContext)
        {
        }

        public bool IsMultiline => Field.IsMultiline;
        public TextFieldTypeCase TextFieldTypeCase => Field.TextFieldTypeCase;
    }
}
