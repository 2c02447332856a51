/*
 * Wraps the outcome of a premise hazards download. A status alone gives a null hazard, and a
 * hazard alone is marked Success. The two-argument form sets both exactly as given.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;


namespace Pelravel.Responder.Cad.Services.Services;


public class DownloadResult
{
  public DownloadResult(DownloadResultStatus resultStatus) : this(null, resultStatus) { }
  public DownloadResult(PremiseHazards premiseHazard) : this(premiseHazard, DownloadResultStatus.Success) { }
  public DownloadResult(PremiseHazards? premiseHazard, DownloadResultStatus resultStatus)
  {
    Hazard       = premiseHazard;
    ResultStatus = resultStatus;
  }

  public PremiseHazards? Hazard       { get; }
  public DownloadResultStatus  ResultStatus { get; }
}
