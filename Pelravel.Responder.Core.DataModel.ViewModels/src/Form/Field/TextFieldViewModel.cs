/*
 * Wraps a string-valued text field and exposes its multiline flag and text case setting to the
 * view. Both are read from the field on every access and raise no change notification of their
 * own.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class TextFieldViewModel : BasePrimitiveFieldViewModel<string, ITextField>
    {
        public TextFieldViewModel(
            ITextField textField,
            ILogger<TextFieldViewModel> logger,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) :
            base(textField, logger, parentViewModel, formViewModelContext)
        {
        }

        public bool IsMultiline => Field.IsMultiline;

        public TextFieldTypeCase TextFieldTypeCase => Field.TextFieldTypeCase;
    }
}
