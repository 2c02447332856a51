/*
 * Serves as the detail for a selection of several monitor items and exposes the selected items for
 * display. Closing it does not set any detail itself; it only clears the map's selected graphics.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadSelectionGroupViewModel : ViewModelBase, ITabDetail
{
    private readonly IMapContext _mapContext;
    private ActionCommand _closeDetailsCommand;

    /// <summary>
    /// The collection is kept as given; this class does not copy it.
    /// </summary>
    public CadSelectionGroupViewModel(IMapContext mapContext, IReadOnlyCollection<ICadMonitorItem> items)
    {
        _mapContext = mapContext;
        Items = items;
    }

    public IReadOnlyCollection<ICadMonitorItem> Items { get; }
    
    public ActionCommand CloseDetailsCommand => _closeDetailsCommand ??= new ActionCommand(CloseDetails);

    /// <summary>
    /// This clears the selection on the graphics layer controller of the map context it was built
    /// with.
    /// </summary>
    public void CloseDetails()
    {
        _mapContext.Controller.GraphicsLayerController.ClearSelected();
    }
}
