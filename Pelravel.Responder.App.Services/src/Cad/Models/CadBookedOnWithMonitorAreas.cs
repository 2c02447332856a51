/*
 * Adds the IDs of selected monitor areas to the user's sign-on parameters, serialized as
 * "monitorArea"; a new instance starts with an empty collection, not null.
 */
using Pelravel.Responder.Core.Preferences.Models;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.App.Services.Cad.Models;

public class CadBookedOnWithMonitorAreas : CadBookOnUserParams
{
	/// <summary>
	/// Gets or sets the IDs of the selected monitor areas.
	/// </summary>
	[JsonProperty("monitorArea")]
	public ICollection<string?> MonitorAreas { get; set; } = new Collection<string?>();
}
