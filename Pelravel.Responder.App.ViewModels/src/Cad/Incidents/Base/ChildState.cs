/*
 * Child loading states. Empty is separate from Loading, so a finished load with no items can be
 * told apart from one still running.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;

/// <summary>
///   Loading state is used everywhere to cover up situations where children are actively loading or failing
///   to load, thereby not RaisePropertyChanging values while they load or fail to load.
/// </summary>
public enum ChildState
  {
    Loading,
    Empty,
    Populated
  }
