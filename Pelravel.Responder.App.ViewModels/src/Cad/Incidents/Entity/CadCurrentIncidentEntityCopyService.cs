/*
 * Opens the dialog for choosing entities from the incident the CAD service currently holds, so
 * they can be copied into another form described by targetFormInfo. The selected data reaches the
 * caller only through copyAction.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;


namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Entity
{
    public class CadCurrentIncidentEntityCopyService : ICadCurrentIncidentEntityCopyService
    {
        private readonly IUiContext _context;
        private readonly ICadService _cadService;

        public CadCurrentIncidentEntityCopyService(IUiContext context, ICadService cadService)
        {
            _context = context;
            _cadService = cadService;
        }

        public void ShowCopyFromCurrentIncidentDialog(TargetFormInfo targetFormInfo, System.Action<IIncidentImportData> copyAction)
        {
            // CurrentIncident is read on each call, so the dialog always uses whichever incident
            // is current at that moment.
            _context.ShowSelectEntitiesFromIncidentDialog(targetFormInfo, copyAction, _cadService.CurrentIncident, true);
        }
    }
}
