using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

/// <summary>
/// Extension methods for the liveness state of agencies.
/// </summary>
public static class AgencyLivenessExtensions
{
    /// <summary>
    /// Gets the localized string resource for the AgencyLiveness.
    /// </summary>
    public static string GetResource(this AgencyLiveness agencyLiveness)
    {
        return agencyLiveness switch
        {
            AgencyLiveness.Live => Resources.Infrastructure_AgencyLive,
            AgencyLiveness.Training => Resources.Infrastructure_AgencyTraining,
            AgencyLiveness.Test => Resources.Infrastructure_AgencyTest,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
