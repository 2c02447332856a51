/*
 * A list field exposed as a section. It adds no behaviour and passes the field context and list
 * configuration straight to ListField.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Section
{
	public class ListSection : Internal.Form.Field.ListField, IInternalListSection
	{
		public ListSection(IFieldContext context, IListFieldConfig config)
			: base(context, config)
		{
		}
	}
}
