/*
 * Shared base for view models of incident involvements, each wrapping a model of type TModel. The
 * constructor applies the first model. Every later UpdateFromModel call refreshes, in order, the
 * local-modification state, the roles, the subclass values and the command availability. Status
 * changes of the update transaction re-raise IsLocalModifiedOrUpdating on the UI dispatcher.
 * Destroy publishes a close message for this tab before detaching and tearing down.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;

public abstract class CadInvolvementBaseViewModel<TModel> : CadInvolvementBaseViewModel, 
    IUpdateableModelWrapper<TModel>, ITabDetail
    where TModel : ICadIncidentInvolvedShared
{
    private TModel _model;

    protected abstract void OnUpdateFromModel(TModel model);

    protected CadInvolvementBaseViewModel(ILogger<CadInvolvementBaseViewModel<TModel>> logger, IUiContext uiContext, ICadFormFactory editingService, 
        ICadIncidentPermissionsViewModel permissions, TModel model) : base(logger, uiContext, permissions)
    {
        UIContext = uiContext;
        EditingService = editingService;
        
        // The first model is applied from inside the base constructor, so a subclass's
        // OnUpdateFromModel runs before that subclass's own constructor body and cannot rely on
        // fields set there.
        UpdateFromModel(model);

        UpdateTransaction.StatusChanged += OnUpdateTransactionStatusChanged;
    }

    public IUiContext           UIContext     { get; }
    public ICadFormFactory EditingService { get; }

    public void UpdateFromModel(TModel model)
    {
        Model = model;
        IsLocalModified = model.IsLocalModified;
        UpdateRoles(model.Roles);

        // Subclass values are refreshed after Model, IsLocalModified and the roles, so the command
        // re-query and the AdditionalDetails change that follow see the complete update.
        OnUpdateFromModel(model);
        
        Commands.ForEach(x=>x.Command?.RaiseCanExecuteChanged());
        
        RaisePropertyChanged(nameof(AdditionalDetails));
    }

    public string      Key   => Model.Key;
    public TModel Model
    {
        get => _model;
        private set => SetProperty(ref _model, value);
    }

    protected override MenuItemViewModel CreateSearchMenuItem()
    {
        // The search command publishes an OpenTabDetailMessage carrying this view model; its log
        // scope reads the current incident and model when it is evaluated.
        return new MenuItemViewModel(
            UIContext.LoggerFactory.CreateLogger<MenuItemViewModel>(),
            UIContext,
            Resources.Cad_Search,
            CreateCommand(UserAction.NavigateToSearch, 
                    () => UIContext.Messenger.Publish(OpenTabDetailMessage.OpenTab(this))).
                WithAdditionalScopes(s => s.Incident(Incident).Involved(_model)), 
            icon: SearchIcon);
    }

    private void OnUpdateTransactionStatusChanged(object sender, EventArgs e)
    {
        // Marshalled to the UI dispatcher and not awaited before the property change is raised.
        _ = UIContext.DispatchService.InvokeAsync(
            () => RaisePropertyChanged(nameof(IsLocalModifiedOrUpdating)));
    }

    public override void Destroy()
    {
        // The close message is published while this instance is still intact, before unsubscribing
        // and the base teardown.
        _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
        UpdateTransaction.StatusChanged -= OnUpdateTransactionStatusChanged;
        base.Destroy();
    }
}
