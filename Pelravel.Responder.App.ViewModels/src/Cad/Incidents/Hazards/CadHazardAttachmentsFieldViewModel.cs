/*
 * A display field whose label is the formatted attachment count and which holds the attachment
 * view models. It is visible only when the list has at least one entry.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.App.ViewModels.Cad.Properties;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;

public class CadHazardAttachmentsFieldViewModel : DisplayFieldViewModel
{
	/// <summary>
	/// attachments must not be null, because Count is read while building the base label.
	/// </summary>
	public CadHazardAttachmentsFieldViewModel(IReadOnlyList<CadHazardAttachmentViewModel> attachments)
		: base(string.Format(Resources.Cad_AttachmentsCount, attachments.Count), null)
	{
		Attachments = attachments;
	}

	public IReadOnlyList<CadHazardAttachmentViewModel> Attachments { get; }

	public override bool IsVisible => Attachments.Count > 0;
}
