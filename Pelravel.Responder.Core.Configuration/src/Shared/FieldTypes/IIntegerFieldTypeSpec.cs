/*
 * Integer field spec with a category and an optional unit. MinValue, MaxValue and Default are
 * nullable, so any of them may be absent.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

public interface IIntegerFieldTypeSpec : IFieldTypeSpec
{
    IntegerFieldTypeCategory Category { get; }
    IntegerFieldTypeUnit? Unit { get; }

    int? MinValue { get; }
    int? MaxValue { get; }
    int? Default { get; }
}
