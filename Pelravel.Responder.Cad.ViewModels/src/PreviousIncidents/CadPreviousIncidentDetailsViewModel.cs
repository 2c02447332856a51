using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels.PreviousIncidents
{
    /// <summary>
    /// View model for the previous incidents details displayed inside a tab or a dialog.
    /// </summary>
    public class CadPreviousIncidentDetailsViewModel : CadIncidentDetailsViewModel
    {
        private CadIncidentCommentsViewModel _comments;
        private CadIncidentDispositionsViewModel _dispositions;

        /// <summary>
        /// Initializes a new instance of the <see cref="CadPreviousIncidentDetailsViewModel" /> class.
        /// </summary>
        /// <param name="uiContext">The <see cref="IUiContext" />.</param>
        public CadPreviousIncidentDetailsViewModel(IUiContext uiContext)
            : base(uiContext)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<CadIncidentItemsBaseChild> Summary
        {
            get
            {
                yield return Dispositions;
                yield return Comments;
                yield return InvolvementsVehicles;
                yield return InvolvementsPeople;
            }
        }

        /// <summary>
        /// Gets or sets the dispositions.
        /// </summary>
        /// <value>
        /// The dispositions.
        /// </value>
        private CadIncidentDispositionsViewModel Dispositions
        {
            get => _dispositions;
            set => SetProperty(ref _dispositions, value);
        }

        /// <summary>
        /// Gets or sets the comments view model.
        /// </summary>
        /// <value>
        /// The comments view model.
        /// </value>
        private CadIncidentCommentsViewModel Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }

        /// <inheritdoc />
        protected override void InitializeAll()
        {            
            base.InitializeAll();

            InvolvementsPeople.IsPreviousIncident = true;
            InvolvementsVehicles.IsPreviousIncident = true;

            Comments = UiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentCommentsViewModel, Services.Models.Incident.ICadIncident>(Incident);
            Dispositions = UiContext.ParameterizedViewModelFactory.CreateViewModel< CadIncidentDispositionsViewModel, Services.Models.Incident.ICadIncident>(Incident);
        }
    }
}
