/*
 * Wizard step listing the victims on a form so the officer can pick one to send a receipt to.
 * Navigation supplies the form, and the step registers as a listener for victim workflow changes,
 * rebuilding its list on each one. The rebuild reconciles rows by field ID, so existing rows are
 * updated rather than replaced. Rows are shown sorted and grouped by each victim's State, and
 * choosing one moves to the next receipt step with that victim's field. Destroy unregisters the
 * listener and tears down the rows.
 */
using System.Collections.ObjectModel;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using IForm=Pelravel.Responder.App.Services.Records.Model.IForm;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity
{
    public class ChooseVictimViewModel : BaseWizardItemViewModel, IEntityWorkflowChangeListener
    {
        /// <summary>
        /// Kept ordered by field ID; the order shown on screen comes from the collection view
        /// instead.
        /// </summary>
        private readonly OrderedObservableCollection<VictimViewModel> _victims;
        private readonly ICollectionView _victimsCollectionView;
        private ActionCommand<VictimViewModel> _chooseVictimCommand;
        private IForm _form;
        
        public ChooseVictimViewModel(ILogger<ChooseVictimViewModel> logger, IUiContext uiContext) : base(logger,uiContext)
        {
            Title = Resources.Records_VictimReceiptSelect;
            _victims = new OrderedObservableCollection<VictimViewModel>(x => x.Field.ID);
            _victimsCollectionView = _uiContext.CollectionViewManager.GetDefaultView(_victims);
            // Live sorting and grouping move a row to its new group as soon as its State changes,
            // without rebuilding the list.
            _victimsCollectionView.IsLiveSorting = true;
            _victimsCollectionView.IsLiveGrouping = true;
            // Sorting and grouping on the same property keeps each State's rows together, with the
            // groups in ascending order.
            _victimsCollectionView.SortDescriptions.Add(new SortDescription("State", SortDirection.Ascending));
            _victimsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("State"));
        }

        public override bool IsPublicFacing => true;

        public ObservableCollection<VictimViewModel> Victims => _victims;

        public ActionCommand<VictimViewModel> ChooseVictimCommand => _chooseVictimCommand ?? (_chooseVictimCommand = new ActionCommand<VictimViewModel>(ChooseVictim));

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            _form = p.Get<IForm>("form");
            // Registering before the first UpdateVictims means any later workflow change triggers
            // another refresh; Destroy unregisters.
            _form.RegisterVictimWorkflowMonitor(this);
            _uiContext.Messenger.Publish(MagicModeRequestMessage.RequestClose(_form.Id));
            UpdateVictims();
        }

        public void OnEntityWorkflowChanged(MasterEntity entity)
        {
            // The changed entity is ignored and the whole victim list is reconciled again, on the
            // UI dispatcher because the bound collection is modified.
            _uiContext.DispatchService.InvokeAsync(UpdateVictims);
        }

        private void ChooseVictim(VictimViewModel victim)
        {
            // Only the victim's composite field is passed on to the next step.
            _uiContext.NavigateNextVictimIssueViewModel(victim.Field);
        }

        private void UpdateVictims()
        {
            var fields = _form.VictimEntityFields();
            // Keyed by field ID: new IDs get a view model, existing ones are refreshed, and IDs no
            // longer returned are destroyed. Example: with rows for IDs 1 and 2 and fields 2 and 3
            // returned, 1 is destroyed, 2 is updated and 3 is created.
            _victims.CreateUpdateRemove(fields, f => f.ID, CreateVictimViewModel, UpdateVictimViewModel, DestroyVictimViewModel);
        }

        private VictimViewModel CreateVictimViewModel(ICompositeField field)
        {
            return new VictimViewModel(_uiContext, field);
        }

        private void UpdateVictimViewModel(ICompositeField field, VictimViewModel vm)
        {
            // The field argument is not used; only the existing view model's UpdateState runs.
            vm.UpdateState();
        }

        private void DestroyVictimViewModel(VictimViewModel vm)
        {
            vm.Destroy();
        }
        
        public override void Destroy()
        {
            base.Destroy();
            // Unregistering stops the form from calling OnEntityWorkflowChanged on this destroyed
            // step.
            _form?.UnRegisterVictimWorkflowMonitor(this);
            _victimsCollectionView?.Destroy();
            // The row view models are destroyed one by one because the collection itself is not
            // cleared.
            _victims.ForEach(x => x.Destroy());
        }
    }
}
