using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

/// <summary>
///     Provides the functionality to determine whether an entity has uncommitted changes in fields that are relevant to
///     searching
/// </summary>
public interface ISearchableEntityBindings
{
    /// <summary>
    ///     Determines if a given set of entity changes are searchable
    /// </summary>
    /// <param name="entityChanges">
    ///     A set of changes made to the entity – can be fetched from entity value source final field prior
    ///     to child clearing.
    /// </param>
    bool IsSearchableParameter(ISet<IBinding>? entityChanges);
}
