using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A base interface for fields backed by a code table
/// </summary>
public interface ICodeField : IField
{
    event EventHandler CodeBindingsChanged;

    /// <summary>
    ///     A collection of codes that can be used to populate the field
    /// </summary>
    ICollection<Code> Codes { get; }

    /// <summary>
    ///     The code table referenced by this field
    /// </summary>
    CodeTable? CodeTable { get; }

    ChoiceRestrictionOperator RestrictionOperator { get; }
    ICollection<string> Restrictions { get; }
    string? RestrictionProperty { get; }
}
