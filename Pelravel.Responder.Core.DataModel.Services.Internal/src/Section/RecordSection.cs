/*
 * A record field exposed as a section. It adds no behaviour and passes the field context and
 * record configuration straight to RecordField.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Section
{
	public class RecordSection : Internal.Form.Field.RecordField, IInternalRecordSection
	{
		public RecordSection(IFieldContext context, IRecordFieldConfig config)
			: base(context, config)
		{
		}
	}
}
