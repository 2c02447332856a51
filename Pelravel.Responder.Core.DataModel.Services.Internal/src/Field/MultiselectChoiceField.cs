/*
 * A multiselect choice field that adds nothing to `BaseMultiselectChoiceField`; it only passes its
 * own logger and config to the base constructor.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class
        MultiselectChoiceField : BaseMultiselectChoiceField<IMultiselectChoiceFieldTypeSpec>, IInternalMultiselectChoiceField
    {
        public MultiselectChoiceField(IFieldContext context, IMultiselectChoiceFieldConfig fieldConfig)
            : base(context.LoggerFactory.CreateLogger<MultiselectChoiceField>(), context, fieldConfig)
        {
        }
    }
}
