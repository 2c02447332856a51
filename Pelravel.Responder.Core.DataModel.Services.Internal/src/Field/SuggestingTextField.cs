/*
 * A single-value text field with suggestions: all loading, saving and suggestion behaviour comes
 * from BaseSingleSuggestingTextField, and this class only supplies a logger made for its own type
 * and the field configuration.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class SuggestingTextField : BaseSingleSuggestingTextField<ISingleSuggestingTextFieldTypeSpec>
    {
        public SuggestingTextField(
            IFieldContext context,
            ISuggestingTextFieldConfig fieldConfig
        ) : base(
            context.LoggerFactory.CreateLogger<SuggestingTextField>(),
            context,
            fieldConfig
        ) { }
    }
}
