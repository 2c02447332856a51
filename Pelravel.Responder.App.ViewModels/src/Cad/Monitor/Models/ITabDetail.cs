using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
/// <summary>
/// Indicates that this ViewModel is a "detailed view" for a monitor tab
/// e.g. ItemDetailView
/// </summary>
[SuppressMessage("Critical Code Smell", "S1610:Abstract classes without fields should be converted to interfaces")]
public interface ITabDetail
{
    /// <summary>
    /// Default value is false, but it can be overridden if the ViewModel inherits from IItemViewModel
    /// </summary>
    public bool IsMapItem => false;

    /// <summary>
    /// Called when the tab switches to the detail tab
    /// </summary>
    [ExcludeFromCodeCoverage(Justification = "Default implementation does not require test")]
    public void OnDetailsOpened()
    {
    }

    /// <summary>
    /// Called when the tab switches away from the detail tab
    /// </summary>
    [ExcludeFromCodeCoverage(Justification = "Default implementation does not require test")]
    public void OnDetailsClosed()
    {
    }
}
