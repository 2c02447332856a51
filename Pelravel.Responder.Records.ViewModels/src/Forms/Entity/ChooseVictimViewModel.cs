/*
 * Lists the victim entries of the form handed in by navigation, sorted and grouped by their state,
 * and moves to the receipt issue step for the victim the user picks. OnNavigatedTo stores the
 * form, registers this object as the form's victim workflow listener, publishes a close request
 * for the form's MagicMode and then syncs the list. Each workflow change queues the same sync on
 * the UI dispatcher. Destroy unregisters the listener and releases the collection view and each
 * victim view model.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class ChooseVictimViewModel : BaseWizardItemViewModel, IEntityWorkflowChangeListener
{
    private readonly IUiContext _uiContext;
    private readonly OrderedObservableCollection<VictimViewModel> _victims;
    private readonly ICollectionView _victimsCollectionView;

    private ActionCommand<VictimViewModel> _chooseVictimCommand;
    private IForm _form;

    public ChooseVictimViewModel(IUiContext uiContext)
    {
        _uiContext = uiContext;

        Title = Resources.Records_VictimReceiptSelect;

        // The backing collection is kept ordered by each victim field's ID, and the collection
        // view below adds state sorting and grouping on top.
        _victims = new OrderedObservableCollection<VictimViewModel>(x => x.Field.ID);

        _victimsCollectionView = _uiContext.CollectionViewManager.GetDefaultView(_victims);
        // Live sorting and grouping move an entry into its new state group when its State property
        // changes, without rebuilding the list.
        _victimsCollectionView.IsLiveSorting = true;
        _victimsCollectionView.IsLiveGrouping = true;
        _victimsCollectionView.SortDescriptions.Add(new SortDescription(nameof(VictimViewModel.State), SortDirection.Ascending));
        _victimsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(VictimViewModel.State)));
    }

    public override bool IsPublicFacing => true;

    public ObservableCollection<VictimViewModel> Victims => _victims;

    public ActionCommand<VictimViewModel> ChooseVictimCommand => _chooseVictimCommand ??= new ActionCommand<VictimViewModel>(ChooseVictim);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        _form = p.Get<IForm>("form");

        _form.RegisterVictimWorkflowMonitor(this);

        _uiContext.Messenger.Publish(MagicModeRequestMessage.RequestClose(_form.Id));

        UpdateVictims();
    }

    public void OnEntityWorkflowChanged(Pelravel.Responder.Core.Configuration.Models.Shared.MasterEntity entity)
    {
        // The changed entity is not inspected; the whole victim list is resynchronised on the UI
        // dispatcher.
        _uiContext.DispatchService.InvokeAsync(UpdateVictims);
    }

    private void ChooseVictim(VictimViewModel victim)
    {
        _uiContext.NavigateNextVictimIssueViewModel(victim.Field);
    }

    private void UpdateVictims()
    {
        var victimEntityFields = _form.VictimEntityFields();

        // Victim fields are matched to existing view models by ID, and the three delegates below
        // build, refresh or destroy view models as the match requires.
        _victims.CreateUpdateRemove(victimEntityFields, f => f.ID, CreateVictimViewModel, UpdateVictimViewModel, DestroyVictimViewModel);
    }

    private VictimViewModel CreateVictimViewModel(Pelravel.Responder.Core.DataModel.Services.Form.Field.ICompositeField field)
    {
        return new VictimViewModel(_uiContext, field);
    }

    private void UpdateVictimViewModel(Pelravel.Responder.Core.DataModel.Services.Form.Field.ICompositeField field, VictimViewModel vm)
    {
        // The view model keeps the field it was built with, so only its state is refreshed.
        vm.UpdateState();
    }

    private void DestroyVictimViewModel(VictimViewModel vm)
    {
        vm.Destroy();
    }

    public override void Destroy()
    {
        base.Destroy();

        // _form is null if the step was never navigated to, and in that case unregistering is
        // skipped.
        _form?.UnRegisterVictimWorkflowMonitor(this);

        _victimsCollectionView?.Destroy();
        _victims.ForEach(x => x.Destroy());
    }
}
