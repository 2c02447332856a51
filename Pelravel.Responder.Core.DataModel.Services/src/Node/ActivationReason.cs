namespace Pelravel.Responder.Core.DataModel.Services.Form.Node;

/// <summary>
/// The reason an element's <see cref="IRootNode.Activate"/> method was called.
/// </summary>
public enum ActivationReason
{
	/// <summary>
	/// The element was activated to initialize it to default values.
	/// </summary>
	InitializeDefaults = 0,

	/// <summary>
	/// The element was activated to allow editing its value.
	/// </summary>
	Edit = 1,

	/// <summary>
	/// The element was activated because its value needs to be viewed.
	/// </summary>
	View = 2,

	/// <summary>
	/// The element's value is needed for inspection, but may not be
	/// modified.  Elements activated as such should provide a read-only view of
	/// their contents.
	/// </summary>
	Inspect = 3
}
