namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Pelravel.Responder.Infrastructure.Util.Text;

/// <summary>
///     A field that holds a collection of child <see cref="IField" /> fields
/// </summary>
public interface IRecordField : ICompositeField
{
    void ResetToDefault();

    /// <summary>
    ///     The title of the field, intended to make the group header more useful if an override is not being supplied
    /// </summary>
    IDynamicLabel Title { get; }

    /// <summary>
    ///     The subtitle of the field
    /// </summary>
    IDynamicLabel Subtitle { get; }

    GroupingType GroupingType { get; }
}
