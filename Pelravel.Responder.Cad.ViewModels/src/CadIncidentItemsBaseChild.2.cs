/*
 * Item-list children of an incident, in a form that does not depend on the item type. Callers can
 * read the icon and the selection as a plain ViewModelBase, and can ask for the default selection
 * or a selection by id.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels
{
    public abstract class CadIncidentItemsBaseChild : CadIncidentBaseChild
    {
        public abstract string Icon { get; }

        public abstract ViewModelBase SelectedItem { get; set; }

        public abstract void SelectDefault();

        public abstract void SelectItemById(string id);

        protected CadIncidentItemsBaseChild(ILogger logger, IUiContext context, string title)
                : base(logger, context, title)
        {
        }
    }
}
