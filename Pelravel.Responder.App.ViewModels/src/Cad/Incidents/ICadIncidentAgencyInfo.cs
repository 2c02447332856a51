/*
 * Tells whether an incident belongs to the user's agency and exposes its agency code.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

public interface ICadIncidentAgencyInfo
  {
    /// <returns><see langword="true" /> if this is our agency code or the incident has no agency code</returns>
    public bool IsInUserAgencyOrUnknown { get; }

    public string AgencyCode { get; }
  }
