using System;
using Pelravel.Responder.Core.Logging.Internal.Serilog.Enrichers;
using global::Serilog;
using global::Serilog.Configuration;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Context;



/// <summary>
/// provides convenience extension methods to make it easier to enrich loggers with application
/// specific data
/// </summary>
public static class LoggingEnrichExtensions
{
    /// <summary>
    /// Writes information to the log.
    /// </summary>
    /// <param name="enrich">The object that you are enriching - should be an object of type Enrich.</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="enrich"/> is null.</exception>
    /// <returns>The logger configuration that is being enriched.</returns>
    public static LoggerConfiguration WithAgency(this LoggerEnrichmentConfiguration enrich)
    {
        if (enrich == null)
            throw new ArgumentNullException(nameof(enrich));

        return enrich.With<AgencyEnricher>();
    }

    /// <summary>
    /// Writes information to log
    /// </summary>
    /// <param name="enrich">The object that you are enriching - should be an object of type Enrich</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="enrich"/> is null.</exception>
    public static LoggerConfiguration WithDeviceId(this LoggerEnrichmentConfiguration enrich)
    {
        if (enrich == null)
            throw new ArgumentNullException(nameof(enrich));

        return enrich.With<DeviceIdEnricher>();
    }
    
    /// <summary>
    /// Writes information to log
    /// </summary>
    /// <param name="enrich">The object that you are enriching - should be an object of type Enrich</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="enrich"/> is null.</exception>
    public static LoggerConfiguration WithAppSessionId(this LoggerEnrichmentConfiguration enrich)
    {
        if (enrich == null)
            throw new ArgumentNullException(nameof(enrich));

        return enrich.With<AppSessionIdEnricher>();
    }

    /// <summary>
    /// Writes Username to log
    /// </summary>
    /// <param name="enrich">The object that you are enriching</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="enrich"/> is null.</exception>
    public static LoggerConfiguration WithUser(this LoggerEnrichmentConfiguration enrich)
    {

        if (enrich == null)
            throw new ArgumentNullException(nameof(enrich));

        return enrich.With<UserEnricher>();
    }

    /// <summary>
    /// Writes environment information to log
    /// </summary>
    /// <param name="enrich">The object that you are enriching</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="enrich"/> is null.</exception>
    public static LoggerConfiguration WithEnvironment(this LoggerEnrichmentConfiguration enrich)
    {
        if (enrich == null)
            throw new ArgumentNullException(nameof(enrich));

        return enrich.With<EnvironmentEnricher>();
    }

    /// <summary>
    /// Writes assembly version information to the log
    /// </summary>
    /// <param name="enrich">The object that you are enriching</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="enrich"/> is null.</exception>
    public static LoggerConfiguration WithAppVersion(this LoggerEnrichmentConfiguration enrich)
    {
        if (enrich == null)
            throw new ArgumentNullException(nameof(enrich));

        return enrich.With<AppVersionEnricher>();
    }
    
    /// <summary>
    /// Writes User OID information to the logs
    /// </summary>
    /// <param name="enrich">The object that you are enriching</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="enrich"/> is null.</exception>
    public static LoggerConfiguration WithOid(this LoggerEnrichmentConfiguration enrich)
    {
        if (enrich == null)
            throw new ArgumentNullException(nameof(enrich));

        return enrich.With<OidEnricher>();
    }
}
