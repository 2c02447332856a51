/*
 * Drives the dialog where the user picks which areas the current CAD session monitors. The
 * constructor builds every selectable area from the trusted agencies the user may see and
 * preselects the session's combined monitor areas. It then snapshots the selected non-coverage ids
 * as a baseline. Confirm is enabled only while the selection differs from that baseline, and each
 * change to SelectedAreas re-evaluates it. Closing with pending changes asks whether to discard
 * them. Confirm sends the ids to the session and closes without that prompt.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Extensions.Logging;
using MessageDialogButton = Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog.MessageDialogButton;
using MessageDialogIcon = Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog.MessageDialogIcon;
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Properties;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs;

public class CadMonitorAreasViewModel : BaseDialogViewModel, ICadDialog
{
    private readonly ICadService _cadService;
    private readonly IUiContext _uiContext;
    private ActionCommand _confirmCommand;

    private ObservableCollection<CadMonitorAreaViewModel> _selectedAreas;
    /// <summary>
    /// Baseline of selected non-coverage ids, taken once in the constructor; HasChanges compares
    /// the current selection against it.
    /// </summary>
    private readonly ICollection<string> _initialAreas;
    /// <summary>
    /// Stays null unless the areas span more than one agency, which is why OnClosed uses a
    /// null-conditional call.
    /// </summary>
    private readonly ICollectionView _collectionView;

    public CadMonitorAreasViewModel(
        ICadCodedValueSource codedValueSource,
        ICadService cadService,
        IUiContext uiContext,
        IIdentitySource identitySource,
        ILogger<CadMonitorAreasViewModel> logger,
        IPermissionService permissionService
        )
        : base(logger)
    {
        Title = Resources.Cad_MonitoredAreasLabel;
        _cadService = cadService;
        _uiContext = uiContext;

        var cadSession = _cadService.CurrentSession.Session;
        
        var coverageAreaIds = cadSession.CoverageAreas;
        var monitorAreas = cadSession.GetCombinedMonitorAreaIds(codedValueSource);

        // Order matters. Areas must exist before InitializeSelectedAreas filters it, and
        // SelectedAreas must be assigned before the baseline is read, because
        // GetSelectedMonitorAreaKeys returns an empty list while _selectedAreas is null.
        Areas = InitializeAreas(codedValueSource, coverageAreaIds, identitySource.User.Agency, permissionService.CadPermissions);
        SelectedAreas = InitializeSelectedAreas(monitorAreas);
        _initialAreas = GetSelectedMonitorAreaKeys();

        // Grouping and sorting apply only with two or more agencies. With a single agency the list
        // keeps the coverage-first, alphabetical order built by InitializeAreas.
        var distinctAgencyCount = Areas.Select(x => x.Agency).Distinct().Count();
        if (distinctAgencyCount > 1)
        {
            _collectionView = _uiContext.CollectionViewManager.GetDefaultView(Areas);

            _collectionView.GroupDescriptions.Add(new PropertyGroupDescription
            {
                PropertyName = nameof(CadMonitorAreaViewModel.Agency)
            });

            // A descending sort on a bool puts true first, so the user's own agency group comes on
            // top, followed by the other agencies in name order.
            _collectionView.SortDescriptions.Add(new SortDescription
            {
                PropertyName = nameof(CadMonitorAreaViewModel.InUsersAgency),
                Direction = SortDirection.Descending
            });
            _collectionView.SortDescriptions.Add(new SortDescription
            {
                PropertyName = nameof(CadMonitorAreaViewModel.Agency),
                Direction = SortDirection.Ascending
            });
        }

        // Subscribed only after SelectedAreas is assigned, so the handler is attached to the
        // collection that OnClosed later detaches from.
        SelectedAreas.CollectionChanged += SelectedAreasOnCollectionChanged;
    }

    public ObservableCollection<CadMonitorAreaViewModel> Areas { get; }

    public ObservableCollection<CadMonitorAreaViewModel> SelectedAreas
    {
        get => _selectedAreas;
        private set => SetProperty(ref _selectedAreas, value);
    }

    /// <summary>
    /// Created on first access. Its enabled state is rechecked through CanConfirm whenever
    /// RaiseCanExecuteChanged is called.
    /// </summary>
    public ActionCommand ConfirmCommand => _confirmCommand ??= new ActionCommand(Confirm, CanConfirm);

    /// <summary>
    /// Creates the area items from the trusted agencies' area codes of the agencies
    /// the user is allowed to see, with the coverage areas first.
    /// </summary>
    private static ObservableCollection<CadMonitorAreaViewModel> InitializeAreas(
        ICadCodedValueSource codedValueSource,
        IReadOnlySet<string> coverageAreaIds,
        string userAgency,
        ICadPermissions cadPermissions)
    {
        // An area is kept only if it is valid and its agency key is in AllowedAgencies. Coverage
        // areas come first, and each group is sorted by DisplayValue. For example, coverage
        // "North" plus non-coverage "Central" and "Bay" order as North, Bay, Central.
        var areas = new ObservableCollection<CadMonitorAreaViewModel>(
            codedValueSource.GetJurisdictionTrustedAgenciesAreasCodeTable().Codes
                .Where(x =>
                    x.IsValid() 
                    && cadPermissions.AllowedAgencies.ContainsKey(x.GetAgencyKey())
                )
                .Select(areaCode => new CadMonitorAreaViewModel(
                    areaCode,
                    codedValueSource.GetTrustedAgenciesCodeTable(),
                    userAgency,
                    coverageAreaIds.Contains(areaCode.Id)
                ))
                .OrderByDescending(x => x.IsCoverageArea)
                .ThenBy(x => x.DisplayValue)
        );

        return areas;
    }

    /// <summary>
    /// Matches by Id, so a monitor id with no visible area is not selected and therefore never
    /// appears in the keys Confirm sends.
    /// </summary>
    private ObservableCollection<CadMonitorAreaViewModel> InitializeSelectedAreas(IReadOnlyCollection<string> monitorAreas) =>
        new(
            Areas.Where(x => monitorAreas.Contains(x.Id))
        );

    private void Confirm()
    {
        using var uiScope = BeginUserActionScope(UserAction.SetCadMonitorAreas);

        var monitorAreasCollection = GetSelectedMonitorAreaKeys();

        // Coverage areas are never sent, even if selected, because the keys come from
        // GetSelectedMonitorAreaKeys.
        _cadService.CurrentSession.SetMonitorAreasAsync(monitorAreasCollection);
        // Calls base.Close directly so the override's unsaved-changes prompt is skipped after
        // confirming.
        base.Close();
    }

    private bool CanConfirm() => HasChanges();

    private bool HasChanges()
    {
        var currentAreas = GetSelectedMonitorAreaKeys()
            .OrderBy(x => x)
            .ToList();

        // Sorting both sides makes the comparison ignore order. Duplicates still count. For
        // example, baseline {B, A} against current {A, B} is no change, while current {A} is a
        // change.
        return !_initialAreas.OrderBy(x => x).SequenceEqual(currentAreas);
    }

    private ICollection<string> GetSelectedMonitorAreaKeys()
    {
        if (_selectedAreas == null)
            return new List<string>();

        // Coverage areas are left out, so selecting or deselecting one never counts as a change
        // and is never part of the baseline or the submitted set.
        return _selectedAreas
            .Where(x => !x.IsCoverageArea)
            .Select(x => x.Id)
            .ToList();
    }

    private void SelectedAreasOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        ConfirmCommand.RaiseCanExecuteChanged();
    }

    private void ShowConfirmationDialog()
    {
        // Discard closes through base.Close, which avoids re-running HasChanges and reopening this
        // prompt. Cancel has no action attached here.
        var messageDialogButtons = new List<MessageDialogButton>
        {
            MessageDialogButton.DefaultButton(
                Resources.Cad_MonitorAreasConfirmDialogDiscard,
                base.Close
            ),
            MessageDialogButton.CancelButton(Resources.Cad_MonitorAreasConfirmDialogCancel)
        };

        _uiContext.DialogService
            .ShowMessage(
                Resources.Cad_MonitorAreasConfirmDialogTitle,
                Resources.Cad_MonitorAreasConfirmDialogDescription,
                messageDialogButtons,
                MessageDialogIcon.Information
            );
    }

    public override void Close()
    {
        // With pending changes the dialog stays open and the prompt decides whether to discard.
        if (HasChanges())
        {
            ShowConfirmationDialog();
            return;
        }

        base.Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();

        // Detaches the handler and destroys the grouped view, which exists only when more than one
        // agency was shown.
        SelectedAreas.CollectionChanged -= SelectedAreasOnCollectionChanged;
        _collectionView?.Destroy();
    }
}
