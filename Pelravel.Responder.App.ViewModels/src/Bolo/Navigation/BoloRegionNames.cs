/*
 * Holds the name of the region where Bolo pages are shown.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Navigation;

public static class BoloRegionNames
  {
    /// <summary>
    ///   Main content region for the Bolo Pages
    /// </summary>
    public const string BoloRegion = "BoloRegion";
  }
