/*
 * Lets the user pick extra monitored areas from the areas of trusted agencies, and saves them to
 * the current CAD session. The constructor builds every valid area as a view model, selects those
 * the session already monitors, and records the session's non-coverage monitor areas, sorted, as
 * the baseline. Coverage areas are listed first but never count as choices: both the baseline and
 * the saved keys leave them out. Confirm is enabled only while the selection differs from the
 * baseline, and closing with differences asks before discarding them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.MonitorAreas;

public class CadMonitorAreasViewModel : BaseDialogViewModel
{
    private readonly ICadService _cadService;
    private ActionCommandBase? _confirmCommand;
    private readonly ObservableCollection<CadMonitorAreaViewModel> _selectedAreas;
    private readonly ICollection<string> _initialAreas;
    private readonly ICollectionView? _collectionView;

    public CadMonitorAreasViewModel(
        ICadCodedValueSource codedValueSource,
        ICadService cadService,
        IUiContext uiContext,
        ICadActivePlansService activePlansService,
        IIdentitySource identitySource,
        ILogger<CadMonitorAreasViewModel> logger,
        IPermissionService permissionService)
        : base(logger, uiContext)
    {
        Title = Resources.Cad_MonitoredAreasLabel;
        _cadService = cadService;

        var session = _cadService.CurrentSession.Session;
        var coverageAreaMonitorIds = session.CoverageAreas;
        var monitorAreaKeys = session.GetCombinedMonitorAreaIds(codedValueSource);

        Areas = InitializeAreas(codedValueSource, coverageAreaMonitorIds, identitySource.User.Agency, permissionService.CadPermissions, activePlansService.CurrentActivePlans);
        SelectedAreas = InitializeSelectedAreas(monitorAreaKeys);
        // Baseline for HasChanges: the session's monitor areas minus its coverage areas, sorted so
        // the comparison ignores order.
        _initialAreas = session.MonitorAreas
            .Except(session.CoverageAreas)
            .OrderBy(x => x)
            .ToList();

        // Grouping by agency, with the user's agency first, is applied only when areas come from
        // more than one agency. Otherwise no view is created and the list stays ungrouped.
        var agenciesWithAreas = Areas.Select(x => x.Agency).Distinct().Count();
        if (agenciesWithAreas > 1)
        {
            _collectionView = _uiContext.CollectionViewManager.GetDefaultView(Areas);
            _collectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(CadMonitorAreaViewModel.Agency)));
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadMonitorAreaViewModel.InUsersAgency), SortDirection.Descending));
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(CadMonitorAreaViewModel.Agency), SortDirection.Ascending));
        }

        // Each change to the selection re-checks whether Confirm may run.
        SelectedAreas.CollectionChanged += SelectedAreasOnCollectionChanged;
    }

    public ObservableCollection<CadMonitorAreaViewModel> Areas { get; }

    public ObservableCollection<CadMonitorAreaViewModel> SelectedAreas
    {
        get => _selectedAreas;
        private init => SetProperty(ref _selectedAreas, value);
    }

    public ICommand ConfirmCommand =>
        _confirmCommand ??= CreateCommand(
            UserAction.Confirm,
            Confirm,
            CanConfirm);

    private static ObservableCollection<CadMonitorAreaViewModel> InitializeAreas(
        ICadCodedValueSource codedValueSource,
        IReadOnlySet<string> coverageAreaIds,
        string userAgency,
        ICadPermissions cadPermissions,
        ActivePlans activePlans)
    {
        var codeTable = codedValueSource.GetJurisdictionTrustedAgenciesAreasCodeTable();
        // Areas that fail IsValidAreaCode for the user's permissions and active plans are dropped.
        // The rest are ordered with coverage areas first, then by display value.
        var areas =
            codeTable
                ?.Codes
                .ToNonNullList()
                .Where(x => x.IsValidAreaCode(cadPermissions, activePlans))
                .Select(areaCode => new CadMonitorAreaViewModel(areaCode, codedValueSource.GetTrustedAgenciesCodeTable(), userAgency, coverageAreaIds.Contains(areaCode.Id)))
                .OrderByDescending(x => x.IsCoverageArea)
                .ThenBy(x => x.DisplayValue);

        return new ObservableCollection<CadMonitorAreaViewModel>(areas ?? Enumerable.Empty<CadMonitorAreaViewModel>());
    }

    private ObservableCollection<CadMonitorAreaViewModel> InitializeSelectedAreas(IReadOnlyCollection<string> monitorAreas)
    {
        // Selects the same instances held in Areas, and only areas present there, so this must run
        // after Areas is set.
        return new ObservableCollection<CadMonitorAreaViewModel>(Areas.Where(x => monitorAreas.Contains(x.Id)));
    }

    private void Confirm()
    {
        // Only non-coverage keys are sent. base.Close is used so the overridden Close does not ask
        // about discarding the changes just saved.
        var selectedAreaKeys = GetSelectedMonitorAreaKeys();
        _cadService.CurrentSession.SetMonitorAreasAsync(selectedAreaKeys);
        base.Close();
    }

    private bool CanConfirm()
    {
        return HasChanges();
    }

    private bool HasChanges()
    {
        // Example: with a baseline of A, C, a selection of C, A and one coverage area gives A, C
        // after filtering and sorting, so there are no changes. Adding B gives A, B, C, and
        // Confirm becomes enabled.
        var selectedMonitorAreaKeys = GetSelectedMonitorAreaKeys().OrderBy(x => x).ToList();
        return !_initialAreas.SequenceEqual(selectedMonitorAreaKeys);
    }

    private List<string> GetSelectedMonitorAreaKeys()
    {
        // Returns an empty list while no selection collection is set.
        if (_selectedAreas == null)
        {
            return [];
        }

        return _selectedAreas.Where(x => !x.IsCoverageArea).Select(x => x.Id).ToList();
    }

    [ExcludeFromCodeCoverage(Justification = "CollectionChanged not properly testable")]
    private void SelectedAreasOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Nothing is raised before ConfirmCommand has first been read, since the command is
        // created on demand.
        _confirmCommand?.RaiseCanExecuteChanged();
    }

    private void ShowConfirmationDialog()
    {
        // Discard calls base.Close, bypassing the override so the prompt is not shown again.
        // Cancel only dismisses the message, and the dialog stays open.
        var buttons = new List<MessageDialogButton>
        {
            MessageDialogButton.DefaultButton(
                Resources.Cad_MonitorAreasConfirmDialogDiscard,
                base.Close),
            MessageDialogButton.CancelButton(Resources.Cad_MonitorAreasConfirmDialogCancel)
        };

        _uiContext.ShowCadMessage(
            Resources.Cad_MonitorAreasConfirmDialogTitle,
            Resources.Cad_MonitorAreasConfirmDialogDescription,
            buttons,
            MessageDialogIcon.Warning);
    }

    [ExcludeFromCodeCoverage(Justification = "Method overridden by App base view")]
    public override void Close()
    {
        if (HasChanges())
        {
            ShowConfirmationDialog();
            return;
        }

        base.Close();
    }

    [ExcludeFromCodeCoverage(Justification = "Called by framework")]
    public override void OnClosed()
    {
        base.OnClosed();
        // Undoes the constructor's subscription and releases the grouped view, which exists only
        // when areas spanned several agencies.
        _selectedAreas.CollectionChanged -= SelectedAreasOnCollectionChanged;
        _collectionView?.Destroy();
    }
}
