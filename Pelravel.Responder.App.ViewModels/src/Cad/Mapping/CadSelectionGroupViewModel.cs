/*
 * Tab detail for several CAD map items selected together on the map. Its close command does not
 * close the tab itself; it clears the map's graphic selection through the map context.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping
{
    public class CadSelectionGroupViewModel : BaseLoggingViewModel, ITabDetail
    {
        private readonly IMapContext _mapContext;

        private ActionCommandBase _closeDetailsCommand;

        public CadSelectionGroupViewModel(ILogger<CadSelectionGroupViewModel> logger, IUiContext uiContext, IMapContext mapContext, IReadOnlyCollection<ICadMapItem> items) : base(logger, uiContext)
        {
            _mapContext = mapContext;
            Items = items;
        }

        /// <summary>
        /// Always true, which marks this detail as coming from a map selection.
        /// </summary>
        public bool IsMapItem => true;

        /// <summary>
        /// The collection is stored as given and never copied or changed here.
        /// </summary>
        public IReadOnlyCollection<ICadMapItem> Items { get; }

        /// <summary>
        /// The command is created on first read and reused, and it runs under the
        /// MapClearSelectedGraphics user action.
        /// </summary>
        public ICommand CloseDetailsCommand => _closeDetailsCommand ??= CreateCommand(UserAction.MapClearSelectedGraphics, CloseDetails);

        public void CloseDetails()
        {
            _mapContext.Controller.GraphicsLayerController.ClearSelected();
        }
    }
}
