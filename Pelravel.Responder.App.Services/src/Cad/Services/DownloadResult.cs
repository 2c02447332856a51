/*
 * Result of a premise hazard download: a status plus hazard data when any is present. Passing only
 * hazards implies Success; passing only a status leaves Hazard null.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Services;

public class DownloadResult
{
	public DownloadResult(DownloadResultStatus resultStatus)
		: this(null, resultStatus)
	{
	}

	public DownloadResult(PremiseHazards? premiseHazard)
		: this(premiseHazard, DownloadResultStatus.Success)
	{
	}

	public DownloadResult(PremiseHazards? premiseHazard, DownloadResultStatus resultStatus)
	{
		Hazard = premiseHazard;
		ResultStatus = resultStatus;
	}

	public PremiseHazards? Hazard { get; }
	public DownloadResultStatus ResultStatus { get; }
}
