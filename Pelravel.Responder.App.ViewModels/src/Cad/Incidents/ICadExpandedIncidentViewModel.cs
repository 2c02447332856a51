/*
 * Contract for an expanded incident. It combines incident data with selectable map items,
 * navigation awareness and change notification, and is identified by an incident id string.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

using System.ComponentModel;
using Infrastructure.ViewModels.MvvmSupport;
using Monitor.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

/// <summary>
///   An Expanded Incident view model, possibly including some mapping details
/// </summary>
public interface ICadExpandedIncidentViewModel : ICadIncidentViewModel, ICadMapItemCollection<ICadMapItem>, INavigationAware, IViewModel,
    INotifyPropertyChanged
  {
    string IncidentId { get; }
  }
