/*
 * Sealable composite field that groups child fields under a title and subtitle, with a grouping
 * type and a reset to default values.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IRecordField : ICompositeField, IIsSealable
{
	void ResetToDefault();

	IDynamicLabel? Title { get; }

	IDynamicLabel? Subtitle { get; }

	GroupingType GroupingType { get; }
}
