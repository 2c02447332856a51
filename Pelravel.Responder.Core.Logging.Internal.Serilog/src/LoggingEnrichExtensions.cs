/*
 * Registers one Serilog enricher type per method on a logger configuration. Each method checks its
 * argument, then passes the enricher type to Serilog's generic With, which creates the instance
 * and returns the parent LoggerConfiguration so that calls chain, as in
 * config.Enrich.WithAgency().Enrich.WithUser().
 */
using Serilog;
using Serilog.Configuration;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Context;

public static class LoggingEnrichExtensions
{
    public static LoggerConfiguration WithAgency(this LoggerEnrichmentConfiguration enrich)
    {
        // Checking first gives an ArgumentNullException that names enrich, instead of a
        // NullReferenceException from the With call below.
        ArgumentNullException.ThrowIfNull(enrich);

        // With<T> requires the enricher type to have a public parameterless constructor.
        return enrich.With<Enrichers.AgencyEnricher>();
    }

    public static LoggerConfiguration WithHostname(this LoggerEnrichmentConfiguration enrich)
    {
        ArgumentNullException.ThrowIfNull(enrich);

        return enrich.With<Enrichers.HostnameEnricher>();
    }

    public static LoggerConfiguration WithDeviceId(this LoggerEnrichmentConfiguration enrich)
    {
        ArgumentNullException.ThrowIfNull(enrich);

        return enrich.With<Enrichers.DeviceIdEnricher>();
    }

    public static LoggerConfiguration WithAppSessionId(this LoggerEnrichmentConfiguration enrich)
    {
        ArgumentNullException.ThrowIfNull(enrich);

        return enrich.With<Enrichers.AppSessionIdEnricher>();
    }

    public static LoggerConfiguration WithUser(this LoggerEnrichmentConfiguration enrich)
    {
        ArgumentNullException.ThrowIfNull(enrich);

        return enrich.With<Enrichers.UserEnricher>();
    }

    public static LoggerConfiguration WithEnvironment(this LoggerEnrichmentConfiguration enrich)
    {
        ArgumentNullException.ThrowIfNull(enrich);

        return enrich.With<Enrichers.EnvironmentEnricher>();
    }

    public static LoggerConfiguration WithAppVersion(this LoggerEnrichmentConfiguration enrich)
    {
        ArgumentNullException.ThrowIfNull(enrich);

        return enrich.With<Enrichers.AppVersionEnricher>();
    }

    /// <summary>
    /// Calling any of these methods twice registers its enricher twice, because nothing here checks
    /// for duplicates.
    /// </summary>
    public static LoggerConfiguration WithOid(this LoggerEnrichmentConfiguration enrich)
    {
        ArgumentNullException.ThrowIfNull(enrich);

        return enrich.With<Enrichers.OidEnricher>();
    }
}
