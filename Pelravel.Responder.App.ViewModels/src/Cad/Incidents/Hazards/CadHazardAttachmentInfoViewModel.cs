/*
 * Info panel for one premise hazard attachment, built on the evidence-item info base. Initialize
 * must run before activation: it stores the attachment and hands its evidence item to the base.
 * Activate then reads the stored attachment to build the description and file-name fields.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.ViewModels.Cad.Properties;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;

public class CadHazardAttachmentInfoViewModel : BaseEvidenceItemInfoViewModel, IParameterizedViewModel<ICadPremiseHazardAttachment>
{
	private ICadPremiseHazardAttachment _attachment;

	public CadHazardAttachmentInfoViewModel(
		ILogger<CadHazardAttachmentInfoViewModel> logger,
		IUiContext uiContext)
		: base(logger, uiContext)
	{
	}

	/// <summary>
	/// Prefers the attachment name, then the hazard type code. It is null before Initialize.
	/// </summary>
	public override string Title => _attachment?.AttachmentName ?? _attachment?.Hazard?.Type?.Code;

	public void Initialize(ICadPremiseHazardAttachment attachment)
	{
		_attachment = attachment;
		base.Initialize(attachment.EvidenceItem);
	}

	protected override void Activate()
	{
		base.Activate();

		// The fields are rebuilt on every activation, so they reflect the attachment's current
		// comments and file name.
		Fields = new(GenerateFields(), false);
	}

	private IEnumerable<DisplayFieldViewModel> GenerateFields()
	{
		yield return new(Resources.Cad_Description, _attachment.Comments);
		yield return new(Resources.Cad_Filename, _attachment.FileName);
	}
}
