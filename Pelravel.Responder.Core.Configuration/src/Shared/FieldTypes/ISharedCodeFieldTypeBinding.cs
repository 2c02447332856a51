/*
 * Binds a field to a code category with an optional restriction and filter, a default code and
 * sort rules. The suggesting-text binding below adds an optional Select string.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface ISharedCodeFieldTypeBinding
    {
        CategoryBinding Category { get; }
        string? Restriction { get; }
        string Default { get; }
        string? Filter { get; }
        ICollection<CodeOrderBy> OrderBy { get; }
    }

    public interface ISuggestingTextCodeFieldTypeBinding : ISharedCodeFieldTypeBinding
    {
        string? Select { get; }
    }
}
