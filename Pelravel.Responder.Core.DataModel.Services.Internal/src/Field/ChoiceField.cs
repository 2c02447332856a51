/*
 * Declares a single-choice field over the simple choice type spec. All loading, saving and choice
 * handling come from BaseSingleChoiceField; the constructor only supplies a logger typed to this
 * class along with the context and config.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class ChoiceField : BaseSingleChoiceField<ISimpleChoiceFieldTypeSpec>, IInternalChoiceField
{
    public ChoiceField(IFieldContext context, IChoiceFieldConfig fieldConfig)
        : base(context.LoggerFactory.CreateLogger<ChoiceField>(), context, fieldConfig)
    {
    }
}
