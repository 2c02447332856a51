using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Cad.ViewModels.PreviousIncidents
{
    /// <summary>
    /// View model for a dialog that displays a previous incident.
    /// </summary>
    public class CadPreviousIncidentDialogViewModel : BaseDialogViewModel, IDestructible, ICadIncidentAgencyInfo, ICadDialog
    {
        /// <summary>
        /// The user interface context.
        /// </summary>
        private readonly IUiContext _uiContext;

        /// <summary>
        /// The <see cref="ICadIdentityService" />.
        /// </summary>
        private readonly ICadIdentityService _cadIdentityService;
        
        private CadPreviousIncidentDetailsViewModel _details;
        private CadPreviousIncidentViewModel _previousIncident;
        private bool _isInUserAgencyOrUnknown;
        private string _agencyCode;
        private string _incidentNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="CadPreviousIncidentDialogViewModel" /> class.
        /// </summary>
        /// <param name="logger">The <see cref="ILogger{CadPreviousIncidentDialogViewModel}" />.</param>
        /// <param name="context">The <see cref="IUiContext" />.</param>
        /// <param name="cadIdentityService">The <see cref="ICadIdentityService" />.</param>
        public CadPreviousIncidentDialogViewModel(ILogger<BaseDialogViewModel> logger, IUiContext context, ICadIdentityService cadIdentityService)
            : base(logger)
        {
            _uiContext = context;
            _cadIdentityService = cadIdentityService;
        }

        /// <inheritdoc />
        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            PreviousIncident = p.Get<CadPreviousIncidentViewModel>("PreviousIncident");

            var incidentDetailsViewModel = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadPreviousIncidentDetailsViewModel, Services.Models.Incident.ICadIncident>(PreviousIncident.Model.Incident);            
            Details = incidentDetailsViewModel;
                                   
            Details.Subscribe(this);

            Details.Selected = Details.Summary.FirstOrDefault();

            AgencyCode = PreviousIncident.Model.Incident.Area?.GetAttributeValue("agency");
            var agencyKey = PreviousIncident.Model.Incident.Area?.GetAgencyKey();            
            IsInUserAgencyOrUnknown = agencyKey == null || agencyKey == _cadIdentityService.GetUnitAgencyKey();
            
            IncidentNumber = PreviousIncident.Model.Incident.IncidentNumber;
        }

        /// <summary>
        /// Gets whether the incident is in the current user's agency or unknown.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the incident is in the current user's agency or unknown; otherwise, <c>false</c>.
        /// </value>
        public bool IsInUserAgencyOrUnknown
        {
            get => _isInUserAgencyOrUnknown;
            private set => SetProperty(ref _isInUserAgencyOrUnknown, value);
        }

        /// <summary>
        /// Gets the incident's agency code value.
        /// </summary>
        /// <value>
        /// The incident's agency code value.
        /// </value>
        public string AgencyCode
        {
            get => _agencyCode;
            private set => SetProperty(ref _agencyCode, value);
        }

        /// <summary>
        /// Gets the incident details shown.
        /// </summary>
        public CadPreviousIncidentDetailsViewModel Details
        {
            get => _details;
            private set => SetProperty(ref _details, value);
        }

        /// <summary>
        /// Gets the previous incident.
        /// </summary>
        /// <value>
        /// The previous incident.
        /// </value>
        public CadPreviousIncidentViewModel PreviousIncident 
        { 
            get => _previousIncident;
            private set => SetProperty(ref _previousIncident, value);
        }

        /// <summary>
        /// Gets the incident number.
        /// </summary>
        /// <value>
        /// The incident number.
        /// </value>
        public string IncidentNumber 
        { 
            get => _incidentNumber;
            private set => SetProperty(ref _incidentNumber, value);
        }

        /// <inheritdoc />
        public void Destroy()
        {
            Details.UnSubscribe(this);
            Details.Destroy();
        }
    }
}
