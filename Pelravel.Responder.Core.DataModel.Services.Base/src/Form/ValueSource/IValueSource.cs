/*
 * A value with a DataType, a nullable change event and formatting to text, where responderFormat
 * may be null.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

public interface IValueSource
{
    event InternalUpdateEvent<IFormUpdateContext>? InternalValueChanged;

    DataType DataType { get; }

    string ToFormattedString(string? responderFormat);
}
