/*
 * Base class for monitor tabs that list items. It exposes the book-on state and whether a
 * modifying-circumstances code table has entries. It also keeps HasMultipleMonitoredAgencies in
 * step with the current CAD session. The flag is computed once during construction and again on
 * every SessionChanged event, and Destroy removes that subscription.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Base
{
    public abstract class BaseMonitorItemsViewModel : BaseMonitorTabViewModel
    {
        private readonly ICadService _cadService;
        private readonly ICadCodedValueSource _codedValueSource;

        private bool _hasMultipleMonitoredAgencies;

        protected BaseMonitorItemsViewModel(ILogger<BaseMonitorItemsViewModel> logger, IUiContext uiContext, ICadService cadService, ICadBookOnStateViewModel bookOnState, ICadCodedValueSource codedValueSource)
            : base(logger, uiContext)
        {
            _cadService = cadService;
            _codedValueSource = codedValueSource;
            BookOnState = bookOnState;
            // The flag is computed before the handler is attached, so the tab starts with a
            // correct value even if the session never changes.
            UpdateHasMultipleMonitoredAgencies();
            _cadService.CurrentSession.SessionChanged += OnSessionContentsChanged;
        }

        private void OnSessionContentsChanged(object sender, EventArgs e)
        {
            UpdateHasMultipleMonitoredAgencies();
        }

        private void UpdateHasMultipleMonitoredAgencies()
        {
            // With no session, the null-conditional reads below leave both area lists null.
            var session = _cadService.CurrentSession.Session;
            var agenciesCodeTable = _codedValueSource.GetJurisdictionTrustedAgenciesAreasCodeTable();
            var allJurisdictions = session?.CoverageAreas;
            var monitorAreas = session?.MonitorAreas;

            // Counts distinct agency keys across the union of coverage and monitor areas. Example:
            // areas A and B map to agency X and area C maps to Y, which gives the keys {X, Y}, a
            // count of 2 and a flag of true. An area with no matching code, or a missing code
            // table, yields a null key, and Distinct counts null as one more value.
            var monitoredAgencyCount = allJurisdictions.ToNonNull()
                                                       .Union(monitorAreas.ToNonNull())
                                                       .ToNonNull()
                                                       .Select(a => agenciesCodeTable?.GetCodeById(a))
                                                       .Select(c => c?.GetAgencyKey())
                                                       .Distinct()
                                                       .Count();

            HasMultipleMonitoredAgencies = monitoredAgencyCount > 1;
        }

        public ICadBookOnStateViewModel BookOnState { get; }

        /// <summary>
        /// Evaluated on every read and never raised as changed. It is false when the code table is
        /// null.
        /// </summary>
        public bool HasModifyingCircumstances => _codedValueSource.GetModifyingCircumstancesCodeTable()?.IsNonEmpty() ?? false;

        public bool HasMultipleMonitoredAgencies
        {
            get => _hasMultipleMonitoredAgencies;
            private set => SetProperty(ref _hasMultipleMonitoredAgencies, value);
        }

        public override void Destroy()
        {
            base.Destroy();
            // The handler is removed here because the session object can outlive this tab.
            _cadService.CurrentSession.SessionChanged -= OnSessionContentsChanged;
        }
    }
}
