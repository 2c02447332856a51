/*
 * Maps the streaming API's premise hazard priority onto the app's three-level priority.
 * Informational, Low, Medium and a missing value all collapse to Normal, while High and Critical
 * keep their own levels.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;


namespace Pelravel.Responder.Cad.Services.Models.Hazards;


public static class CadPremiseHazardPriorityExtensions
{
  /// <summary>
  /// A value outside the five named members, such as one cast from an unknown integer, throws
  /// ArgumentOutOfRangeException instead of falling back to Normal.
  /// </summary>
  public static CadPremiseHazardPriority ToCadPremiseHazardPriority(this V2PremiseHazardPriorityType? dto) =>
    dto switch
    {
      V2PremiseHazardPriorityType.Informational => CadPremiseHazardPriority.Normal,
      V2PremiseHazardPriorityType.Low           => CadPremiseHazardPriority.Normal,
      V2PremiseHazardPriorityType.Medium        => CadPremiseHazardPriority.Normal,
      V2PremiseHazardPriorityType.High          => CadPremiseHazardPriority.High,
      V2PremiseHazardPriorityType.Critical      => CadPremiseHazardPriority.Critical,
      null                                      => CadPremiseHazardPriority.Normal,
      _                                         => throw new ArgumentOutOfRangeException(nameof(dto), dto, null)
    };
}
