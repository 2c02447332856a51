/*
 * Defines the single-value suggesting text field by closing BaseSingleSuggestingTextField over
 * ISingleSuggestingTextFieldTypeSpec; all behaviour is inherited, and this class only supplies its
 * logger, context and config.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class SuggestingTextField(
    IFieldContext context,
    ISuggestingTextFieldConfig fieldConfig) : 
    BaseSingleSuggestingTextField<ISingleSuggestingTextFieldTypeSpec>(
        context.LoggerFactory.CreateLogger<SuggestingTextField>(), context, fieldConfig);
