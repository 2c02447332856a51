/*
 * Shows the parsed form of a scanned barcode and lets the user either add its entity data to the
 * report or start a database search with it. On navigation it reads the entity data, the callback
 * and the raw barcode text from the navigation parameters. It then parses the text for the
 * entity's master entity type and picks a result view model by the parsed document's type. Both
 * commands are enabled only while a result exists, and GenerateResults refreshes their can-execute
 * state after each parse.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Search.ViewModels.Properties;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

/// <summary>
/// View model that contains a parsed barcode result
/// </summary>
public class EntityBarcodeScanResultViewModel : 
	BaseWizardItemViewModel, IEntityBarcodeScanResultViewModel
{
	private readonly IUiContext _uiContext;
	private readonly IFormViewModelContext _formViewModelContext;
	private readonly IEntityBarcodeParsingService _barcodeParsingService;
	private BaseBarcodeResultViewModel? _result;
	private IEntityData? _entityData;
	private ActionCommand? _addToReportCommand;
	private ActionCommand? _databaseSearchCommand;
	/// <summary>
	/// Receives the entity data built from the barcode when the user adds it to the report, and is
	/// handed on unchanged to the database search dialog.
	/// </summary>
	private Action<IEntityData>? _callback;
	private string? _barcodeData;

	public EntityBarcodeScanResultViewModel(IFormViewModelContext formViewModelContext, IEntityBarcodeParsingService entityBarcodeParsingService)
	{
		_formViewModelContext = formViewModelContext;
		_uiContext = formViewModelContext.UiContext;
		_barcodeParsingService = entityBarcodeParsingService;
		Title = Resources.Search_BarcodeResultTitle;
	}

	/// <summary>
	/// Parsed barcode result
	/// </summary>
	public BaseBarcodeResultViewModel? Result
	{
		get => _result;
		private set => SetProperty(ref _result, value);
	}

	/// <summary>
	/// Whether or not there's a result to show
	/// </summary>
	public bool HasResult => Result != null;
	
	/// <summary>
	/// Created lazily on first access; until then GenerateResults has no command to refresh, hence
	/// the null-conditional calls there.
	/// </summary>
	public ActionCommand AddToReportCommand => _addToReportCommand ??= new ActionCommand(AddToReport, () => HasResult);

	public ActionCommand StartDatabaseSearchCommand => _databaseSearchCommand ??= new ActionCommand(StartDatabaseSearch, () => HasResult);
	
	public override DialogType DialogType => DialogType.Default;

	public override void OnNavigatedTo(IRegion region, NavigationParameters p)
	{
		base.OnNavigatedTo(region, p);
		
		// EntityData must be supplied, because GenerateResults dereferences its MasterEntity.
		_entityData = p.Get<IEntityData>("EntityData");
		_callback = p.Get<Action<IEntityData>>("EntityCallback");
		_barcodeData = p.Get<string?>("EntityBarcodeData");
		
		GenerateResults();
	}

	private void GenerateResults()
	{
		var parsedBarcode = _barcodeParsingService.TryParseBarcode(_barcodeData, _entityData!.MasterEntity);

		// Only vehicle documents and driver's licences get a result view model; any other parse
		// outcome leaves Result null, which disables both commands.
		Result = parsedBarcode switch
		{
			IBarcodeVehicleDocument vehicleDocument => _uiContext.ParameterizedViewModelFactory.CreateViewModel<BarcodeVehicleDocumentResultViewModel, IBarcodeVehicleDocument>(vehicleDocument),
			IBarcodeDriversLicense driversLicense => _uiContext.ParameterizedViewModelFactory.CreateViewModel<BarcodeDriversLicenseResultViewModel, IBarcodeDriversLicense>(driversLicense),
			_ => null
		};
		// HasResult is derived from Result, so its change notification is raised by hand after
		// Result is set.
		RaisePropertyChanged(nameof(HasResult));
		_addToReportCommand?.RaiseCanExecuteChanged();
		_databaseSearchCommand?.RaiseCanExecuteChanged();
	}

	private void AddToReport()
	{
		var data = GetEntityData();
		RunCallbackAndClose(data);
	}

	private void RunCallbackAndClose(IEntityData? data)
	{
		// The callback runs before the wizard closes; without a callback, the wizard still closes.
		_callback?.Invoke(data!);
		_uiContext.DialogService.CloseWizard();
	}

	private IEntityData? GetEntityData()
	{
		// Null when there is no result or the result yields no barcode; otherwise the data comes
		// from the parsed barcode, not from the entity data passed in on navigation.
		return _result?.GetBarcode()?.GetEntityData();
	}
	
	private void StartDatabaseSearch()
	{
		var data = GetEntityData();
		// Passes the parsed entity data and the original callback to the barcode query dialog; on
		// this path this view model does not invoke the callback itself.
		_formViewModelContext.UiContext.OpenEntityQueryBarcodeDialog(data!, _callback);
	}
}
