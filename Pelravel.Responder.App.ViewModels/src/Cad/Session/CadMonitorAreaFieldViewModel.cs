/*
 * A multiselect form field for choosing monitored areas. The constructor builds the candidates
 * once from the trusted-agency areas code table, keeping only codes that IsValidAreaCode accepts
 * for the current CAD permissions and active plans. It exposes them in a view grouped by agency,
 * with the user's agency first. LoadFromModel rebuilds SelectedAreas from the candidates named in
 * the field value and writes their codes back to Value. After that, adds and removes on
 * SelectedAreas update Value through a CollectionChanged handler. The handler is detached before
 * each rebuild and in Destroy.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.MonitorAreas;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Session
{
    public class CadMonitorAreaFieldViewModel : BasePrimitiveFieldViewModel<ICollection<Code>, IMultiselectChoiceField>
    {
        private ObservableCollection<CadMonitorAreaViewModel> _selectedAreas;
        private ICollectionView _monitorAreaCollectionView;

        public CadMonitorAreaFieldViewModel(IMultiselectChoiceField primitiveField, ICompositeNodeViewModel parentViewModel, string userAgencyId,
            IFormViewModelContext formViewModelContext, ICadCodedValueSource cadCodedValueSource, IPermissionService permissionService,
            ICadActivePlansService activePlanService)
            : base(primitiveField, formViewModelContext.LoggerFactory.CreateLogger<CadMonitorAreaFieldViewModel>(), parentViewModel, formViewModelContext)
        {
            // Permissions and active plans are read once here; this instance does not rebuild
            // MonitorAreas if they change.
            MonitorAreas = InitializeAreas(cadCodedValueSource, userAgencyId, permissionService.CadPermissions, activePlanService.CurrentActivePlans);
            InitializeCollectionView();
        }

        public ObservableCollection<CadMonitorAreaViewModel> MonitorAreas { get; }
        public ObservableCollection<CadMonitorAreaViewModel> SelectedAreas
        {
            get => _selectedAreas;
            private set => SetProperty(ref _selectedAreas, value);
        }

        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            RunUpdateAction(() =>
            {
                CleanupSelectedAreas();
                // Only candidates can be selected, so field codes not in MonitorAreas are dropped.
                // For example, a value with ids {A, X} where X was filtered out gives
                // SelectedAreas {A}, and the Value write below stores only A.
                SelectedAreas = Field?.Value != null && MonitorAreas != null
                    ? new ObservableCollection<CadMonitorAreaViewModel>(MonitorAreas.Where(IsAreaInFieldValue))
                    : new ObservableCollection<CadMonitorAreaViewModel>();
                // Subscribed after the collection is built, so filling it does not fire the
                // handler.
                SelectedAreas.CollectionChanged += OnSelectedAreasCollectionChanged;
                Value = SelectedAreas
                    .Select(x => x.Code)
                    .ToList();
            });
        }

        private void InitializeCollectionView()
        {
            _monitorAreaCollectionView = Context.CollectionViewManager.GetDefaultView(MonitorAreas);
            // InUsersAgency descending puts true before false, so the user's agency group comes
            // first and the other agencies follow in ascending name order.
            _monitorAreaCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Agency"));
            _monitorAreaCollectionView.SortDescriptions.Add(new SortDescription("InUsersAgency", SortDirection.Descending));
            _monitorAreaCollectionView.SortDescriptions.Add(new SortDescription("Agency", SortDirection.Ascending));
        }

        private static ObservableCollection<CadMonitorAreaViewModel> InitializeAreas(ICadCodedValueSource codedValueSource,
            string userAgency, ICadPermissions cadPermissions, ActivePlans activePlans)
        {
            CodeTable areas = codedValueSource.GetJurisdictionTrustedAgenciesAreasCodeTable();
            // A null areas table leaves monitorAreas null and yields an empty collection. Ordering
            // by DisplayValue sets the base order beneath the view's agency sort.
            var monitorAreas = areas?.Codes.ToNonNullList()
                .Where(x => x.IsValidAreaCode(cadPermissions, activePlans))
                .Select(areaCode => new CadMonitorAreaViewModel(areaCode, codedValueSource.GetTrustedAgenciesCodeTable(), userAgency, false))
                .OrderBy(x => x.DisplayValue);
            return monitorAreas != null
                ? new ObservableCollection<CadMonitorAreaViewModel>(monitorAreas)
                : new ObservableCollection<CadMonitorAreaViewModel>();
        }

        private void CleanupSelectedAreas()
        {
            if (SelectedAreas != null)
            {
                SelectedAreas.CollectionChanged -= OnSelectedAreasCollectionChanged;
            }
        }

        private bool IsAreaInFieldValue(CadMonitorAreaViewModel area)
        {
            // Matched by Id, not by reference, since the field holds Code objects and the
            // candidates are view models.
            return Field.Value.Any(x => x.Id == area.Id);
        }

        private void OnSelectedAreasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RunUpdateAction(() =>
            {
                // Each add or remove rewrites the whole Value from the current selection rather
                // than patching the change in.
                Value = SelectedAreas
                    .Select(x => x.Code)
                    .ToList();
            });
        }

        public override void Destroy()
        {
            base.Destroy();
            if (SelectedAreas != null)
            {
                SelectedAreas.CollectionChanged -= OnSelectedAreasCollectionChanged;
                // Cleared after detaching so nothing later works with a selection whose handler is
                // gone.
                SelectedAreas = null;
            }
            _monitorAreaCollectionView?.Destroy();
        }
    }
}
