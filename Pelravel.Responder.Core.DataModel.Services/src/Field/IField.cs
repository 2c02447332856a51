/*
 * Base for every form field: a node with an effective mode, computed label and placeholder, and
 * read-only and required flags.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;
using System.Runtime.CompilerServices;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Field.
/// </summary>
public interface IField : INode, IHasEffectiveMode
{
	IDynamicLabel? ComputedLabel { get; }

	IDynamicLabel? ComputedPlaceholder { get; }

	bool IsReadOnly { get; }

	bool IsRequired { get; }

	/// <summary>
	/// Sets or clears focus on this field, depending on the flag.
	/// </summary>
	void FocusedField( bool SetFocus );
}
