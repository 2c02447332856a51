/*
 * Wizard step that turns raw barcode text into a typed result card and lets the officer act on it.
 * OnNavigatedTo reads the entity data, the callback, the barcode text and the incident key from
 * the navigation parameters and parses them at once. Commands are therefore only useful after
 * navigation. Adding to the report gives the entity data from the parsed barcode to the callback
 * and closes the wizard. A database search forwards the same data, callback and incident key to
 * the query dialog. Feature updates are subscribed in the constructor and removed in Destroy, and
 * they refresh whether searching is allowed.
 */
using System;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Properties;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

public class EntityBarcodeScanResultViewModel : BaseWizardItemViewModel, IEntityBarcodeScanResultViewModel
{
    private readonly IFormViewModelContext _formViewModelContext;
    private readonly IEntityBarcodeParsingService _barcodeParsingService;
    private readonly IFeatureService _featureService;
    
    /// <summary>
    /// Null when the text could not be parsed into a supported barcode type. Both commands are
    /// disabled in that case.
    /// </summary>
    private BaseBarcodeResultViewModel? _result;

    private IEntityData? _entityData;
    private ActionCommandBase? _addToReportCommand;
    private ActionCommandBase? _databaseSearchCommand;
    private Action<IEntityData>? _callback;
    private string? _barcodeData;
    private ICadIncidentKey? _associatedIncidentKey;

    public EntityBarcodeScanResultViewModel(
        ILogger<EntityBarcodeScanResultViewModel> logger,
        IFormViewModelContext formViewModelContext,
        IEntityBarcodeParsingService entityBarcodeParsingService,
        IFeatureService featureService
    ) : base(logger, formViewModelContext.UiContext)
    {
        _formViewModelContext = formViewModelContext;
        _barcodeParsingService = entityBarcodeParsingService;
        _featureService = featureService;
        // This handler holds the view model alive from the feature service until Destroy removes
        // it.
        _featureService.FeaturesUpdated += FeatureServiceOnFeaturesUpdated;
        
        Title = Resources.Search_BarcodeResultTitle;
    }
    
    public BaseBarcodeResultViewModel? Result
    {
        get => _result;
        private set => SetProperty(ref _result, value);
    }

    /// <summary>
    /// Read from the feature service on every access. Changes therefore reach the view only through
    /// the notifications raised in FeatureServiceOnFeaturesUpdated and GenerateResults.
    /// </summary>
    public bool IsSearchEnabled => _featureService.IsSearchEnabled();
    public bool HasResult => Result != null;
    
    /// <summary>
    /// The command is created lazily on first read. Until then the null-conditional
    /// RaiseCanExecuteChanged calls do nothing.
    /// </summary>
    public ICommand AddToReportCommand => _addToReportCommand ??= CreateCommand(UserAction.AddDriverLicenseToReport,
        AddToReport,
        () => HasResult,
        showToast: true
    );

    /// <summary>
    /// Search needs both a parsed result and the search feature to be enabled.
    /// </summary>
    public ICommand StartDatabaseSearchCommand => _databaseSearchCommand ??= CreateCommand(UserAction.StartDriverLicenseDatabaseSearch,
        StartDatabaseSearch,
        () => HasResult && IsSearchEnabled,
        showToast: true
    );

    public override DialogType DialogType => DialogType.FullHeight;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        
        // EntityData must be present in the parameters, because GenerateResults reads its
        // MasterEntity without a null check.
        _entityData = p.Get<IEntityData>("EntityData");
        
        _callback = p.Get<Action<IEntityData>>("EntityCallback");
        _barcodeData = p.Get<string>("EntityBarcodeData");
        _associatedIncidentKey = p.Get<ICadIncidentKey>("AssociatedIncidentKey");
        
        GenerateResults();
    }
    
    private void GenerateResults()
    {
        var barcode = _barcodeParsingService.TryParseBarcode(_barcodeData, _entityData!.MasterEntity);

        // The first matching case wins. A barcode that is both a vehicle document and a driver
        // licence is shown as a vehicle document. Any other type, or null, leaves no result.
        Result = barcode switch
        {
            IBarcodeVehicleDocument dl => _uiContext.ParameterizedViewModelFactory.CreateViewModel<BarcodeVehicleDocumentResultViewModel, IBarcodeVehicleDocument>(dl),
            IBarcodeDriversLicense dl => _uiContext.ParameterizedViewModelFactory.CreateViewModel<BarcodeDriversLicenseResultViewModel, IBarcodeDriversLicense>(dl),
            _ => null
        };
        
        // HasResult and IsSearchEnabled are computed properties, so the view learns of the new
        // result only through these explicit notifications and the command refreshes.
        RaisePropertyChanged(nameof(HasResult));
        RaisePropertyChanged(nameof(IsSearchEnabled));
        _addToReportCommand?.RaiseCanExecuteChanged();
        _databaseSearchCommand?.RaiseCanExecuteChanged();
    }

    private void AddToReport()
    {
        RunCallbackAndClose(GetEntityData());
    }

    private void RunCallbackAndClose(IEntityData? data)
    {
        // The wizard closes even when no callback was passed. The callback is given whatever
        // GetEntityData returned.
        _callback?.Invoke(data!);
        _uiContext.DialogService.CloseWizard();
    }
    
    private IEntityData? GetEntityData()
        => Result?.GetBarcode()?.GetEntityData();

    private void StartDatabaseSearch()
    {
        var entityData = GetEntityData();
        _formViewModelContext.UiContext.OpenEntityQueryBarcodeDialog(entityData!, _callback, _associatedIncidentKey);
    }

    private void FeatureServiceOnFeaturesUpdated(object? sender, EventArgs e)
    {
        // The notifications are sent through the dispatch service, so the view and the command are
        // updated there, whatever thread raised the event.
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            RaisePropertyChanged(nameof(IsSearchEnabled));
            _databaseSearchCommand?.RaiseCanExecuteChanged();
        });
    }

    public override void Destroy()
    {
        base.Destroy();
        // Removes the subscription made in the constructor, so the feature service stops calling
        // into this view model.
        _featureService.FeaturesUpdated -= FeatureServiceOnFeaturesUpdated;
    }
}
