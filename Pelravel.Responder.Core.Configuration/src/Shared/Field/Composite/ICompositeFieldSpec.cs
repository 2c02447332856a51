/*
 * Gives a composite its child fields as a read-only collection of IFieldSpec, so a child may
 * itself be composite and nest further.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;

/// <summary>
/// Represents a collection composed of child fields, for example a record or list.
/// </summary>
public interface ICompositeFieldSpec : IFieldSpec, IIdentifiableSpec, IHasEntity
{
	IReadOnlyCollection<IFieldSpec> Fields { get; }
}
