/*
 * Keys for Bolo navigation parameters. Each constant's value equals its own name through nameof.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Navigation;

/// <summary>
///   Parameter names for navigation between the Bolo pages
/// </summary>
public static class ParameterNames
  {
    public const string Bolo = nameof(Bolo);
    public const string EvidenceId = nameof(EvidenceId);
  }
