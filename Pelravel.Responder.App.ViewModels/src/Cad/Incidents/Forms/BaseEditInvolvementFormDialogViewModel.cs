/*
 * Extends the incident form dialog for involvement forms, whose form can both supply and accept
 * entity data, and adds two optional menu entries. A barcode scan entry appears when the form's
 * master entity supports barcode parsing, and a recent-searches entry appears when search is
 * enabled. Each entry opens its dialog with the form's current entity data. The chosen data comes
 * back through SetEntityData and is merged into the form without overwriting existing values.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Resources = Pelravel.Responder.Core.DataModel.ViewModels.Properties.Resources;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using BaseResources =  Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public abstract class BaseEditInvolvementFormDialogViewModel<TSimpleFormViewModel, TForm> : BaseEditIncidentFormDialogViewModel<TSimpleFormViewModel, TForm>
    where TSimpleFormViewModel : BaseSimpleFormViewModel<TForm>
    where TForm : class, IEditableForm, IEntitySource, IEntitySink
{
    #region Fields

    private readonly IEntityBarcodeParsingService _entityBarcodeParsingService;
    private readonly IFeatureService _featureService;

    /// <summary>
    /// Each item is created on first use and cached, so repeated reads of Commands return the same
    /// instances.
    /// </summary>
    private MenuItemViewModel _barcodeScanMenuItem;
    private MenuItemViewModel _recentHistoryMenuItem;

    #endregion

    #region Constructors

    protected BaseEditInvolvementFormDialogViewModel(
        ILogger<BaseEditInvolvementFormDialogViewModel<TSimpleFormViewModel, TForm>> logger,
        IUiContext uiContext,
        IEntityBarcodeParsingService entityBarcodeParsingService,
        IFeatureService featureService)
        : base(logger, uiContext)
    {
        _entityBarcodeParsingService = entityBarcodeParsingService;
        _featureService = featureService;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The conditions are checked on every enumeration, so entries can appear or disappear as the
    /// form changes, while the items themselves are created only once.
    /// </summary>
    public override IEnumerable<MenuItemViewModel> Commands
    {
        get
        {
            if (IsBarcodeScanSupported)
            {
                yield return _barcodeScanMenuItem ??= CreateBarcodeScanMenuItem();
            }

            if (_featureService.IsSearchEnabled())
            {
                yield return _recentHistoryMenuItem ??= CreateRecentSearchMenuItem();
            }
        }
    }

    /// <summary>
    /// False when there is no form or the form has no master entity.
    /// </summary>
    private bool IsBarcodeScanSupported =>
        Form?.GetMasterEntity() is { } masterEntity
        && _entityBarcodeParsingService
            .IsBarcodeParsingSupported(masterEntity);

    #endregion

    #region Barcode Scanner

    private MenuItemViewModel CreateBarcodeScanMenuItem()
    {
        return
            new MenuItemViewModel(
                logger: _uiContext.LoggerFactory.CreateLogger<MenuItemViewModel>(),
                _uiContext,
                label: BaseResources.Infrastructure_Scan,
                command: CreateBarcodeScanCommand(),
                icon: "IconIdCard");
    }

    /// <summary>
    /// Runs OpenEntityScanDialog, tagged with the scan-dialog user action for logging.
    /// </summary>
    private LoggingActionCommand CreateBarcodeScanCommand()
    {
        return
            new LoggingActionCommand(_logger, UserAction.EntityScanDialogOpened, OpenEntityScanDialog);
    }

    private void OpenEntityScanDialog()
    {
        var entityData = Form?.GetEntityData();

        // Without a form or entity data the command does nothing.
        if (entityData is not null)
        {
            _uiContext
                .OpenCadEntityScanDialog(
                    entityData,
                    SetEntityData,
                    Incident?.IncidentDispatchKey);
        }
    }

    #endregion

    #region Search History

    private MenuItemViewModel CreateRecentSearchMenuItem()
    {
        return
            new MenuItemViewModel(
                logger: _uiContext.LoggerFactory.CreateLogger<MenuItemViewModel>(),
                _uiContext,
                label: Resources.DataModel_RecentSearches,
                command: CreateRecentSearchCommand(),
                icon: "IconHistory");
    }

    private LoggingActionCommand CreateRecentSearchCommand()
    {
        // Runs OpenRecentSearchesDialog, tagged with the recent-searches user action for logging.
        return
            new LoggingActionCommand(_logger, UserAction.RecentSearchesDialogOpened, OpenRecentSearchesDialog);
    }

    private void OpenRecentSearchesDialog()
    {
        var entityData = Form?.GetEntityData();

        if (entityData is not null)
        {
            // Unlike the scan dialog, no incident dispatch key is passed here.
            _uiContext
                .NavigateCadEntitySearchHistoryDialog(
                    entityData,
                    SetEntityData);
        }
    }

    /// <summary>
    /// Shared callback for both dialogs. A null result is ignored, and values already in the form
    /// are kept rather than overwritten.
    /// </summary>
    protected void SetEntityData(
        IEntityData entityData)
    {
        if (entityData is not null)
        {
            Form?.SetEntityDataWithoutOverwrite(entityData);
        }
    }

    #endregion
}
