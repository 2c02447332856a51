/*
 * Primitive field that may carry a workflow binding and can test that binding against data paths.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IBoundPrimitiveField : IPrimitiveField
{
	WorkflowBinding? WorkflowBinding { get; }

	bool IsBoundToPath( string path );

	/// <summary>
	/// On a match, matchingPath names the path that matched; it is declared nullable.
	/// </summary>
	bool HasBindingMatchingPath( ISet<string> paths, out string? matchingPath );
}
