/*
 * Builds a menu item whose children are the ways to copy the entity of an IEntitySource. The
 * options are: add it to the current incident, create a form, create an incident, or put it into
 * an existing form, with separators between the groups. Initialize stores the source and label,
 * subscribes to permission updates and builds the children. Each permission update rebuilds them
 * through the UI dispatch service. HasValidCopyToForms follows the children's visibility, and
 * Destroy must be called to unsubscribe and to destroy the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;

public class CopyToFormMenuItem : MenuItemViewModel,
    IParameterizedViewModel<string, IEntitySource>
{
    private readonly IEntityFormCopyService _copyService;
    private readonly IRecordsEntityFormCopyMenuItemProvider _recordsEntityFormCopyMenuItemProvider;
    private readonly ICadEntityCopyMenuItemProvider _cadEntityCopyMenuItemProvider;
    private readonly IPermissionService _permissionService;

    private IEntitySource _entitySource;
    /// <summary>
    /// True only while more than one child is visible and is not a separator.
    /// </summary>
    private bool _hasValidCopyToForms;
    private MenuItemCollection _children;

    public CopyToFormMenuItem(ILogger<CopyToFormMenuItem> logger,
        IUiContext uiContext,
        IEntityFormCopyService copyService,
        IRecordsEntityFormCopyMenuItemProvider recordsEntityFormCopyMenuItemProvider,
        ICadEntityCopyMenuItemProvider cadEntityCopyMenuItemProvider,
        IPermissionService permissionService) : base(logger, uiContext, null, null, null, 0, null, false, false, true)
    {
        _copyService = copyService;
        _recordsEntityFormCopyMenuItemProvider = recordsEntityFormCopyMenuItemProvider;
        _cadEntityCopyMenuItemProvider = cadEntityCopyMenuItemProvider;
        _permissionService = permissionService;
    }

    public bool HasValidCopyToForms
    {
        get => _hasValidCopyToForms;
        private set => SetProperty(ref _hasValidCopyToForms, value);
    }

    public void Initialize(string label, IEntitySource entitySource)
    {
        _entitySource = entitySource;
        Label = label;
        _permissionService.PermissionsUpdated += PermissionServiceOnPermissionsUpdated;
        RefreshChildren();
    }

    private void RefreshChildren()
    {
        // Cleared first so the flag reads false while the old children are destroyed and the new
        // ones are built.
        HasValidCopyToForms = false;
        // Unhooks and destroys the previous collection before replacing it, so a visibility change
        // in an old child no longer updates this item.
        DestroyChildren();
        _children = new MenuItemCollection(CreateChildren());
        _children.ChildVisibilityChanged += ChildrenOnChildVisibilityChanged;
        Children = _children;
        CheckHasValidCopyToForms();
    }

    private IEnumerable<MenuItemViewModel> CreateChildren()
    {
        // Items are offered only when the source's master entity is a MasterEntity; otherwise the
        // children collection is empty.
        if (_entitySource?.GetMasterEntity() is MasterEntity masterEntity)
        {
            foreach (var copyChild in CopyToCurrentIncidentChildren())
            {
                yield return copyChild;
            }

            // The two separators split the current-incident item, the creation items and the
            // existing-form item into three groups.
            yield return _uiContext.CreateSeparatorMenuItem();

            foreach (var copiedForm in CreatableFormsChildren(masterEntity))
            {
                yield return copiedForm;
            }

            foreach (var createNewIncidentChild in CreateNewIncidentChildren())
            {
                yield return createNewIncidentChild;
            }

            yield return _uiContext.CreateSeparatorMenuItem();

            foreach (var existing in ExistingFormsChildren(masterEntity))
            {
                yield return existing;
            }
        }
    }

    private IEnumerable<MenuItemViewModel> CopyToCurrentIncidentChildren()
    {
        // When the provider returns null, nothing is yielded and the group is left empty.
        if (_cadEntityCopyMenuItemProvider
                .GetAddToCurrentIncidentMenuItem(_entitySource) is { } addToCurrentIncidentPrimaryIncidentMenuItem)
        {
            yield return addToCurrentIncidentPrimaryIncidentMenuItem;
        }
    }

    private IEnumerable<MenuItemViewModel> CreateNewIncidentChildren()
    {
        if (_cadEntityCopyMenuItemProvider
                .GetCreateIncidentMenuItem(_entitySource) is { } createIncidentMenuItem)
        {
            yield return createIncidentMenuItem;
        }
    }

    private IEnumerable<MenuItemViewModel> CreatableFormsChildren(MasterEntity masterEntity)
    {
        // PopulateForm is handed to the provider as the action that each of its items runs.
        return _recordsEntityFormCopyMenuItemProvider.GetCreatableItems(PopulateForm, masterEntity);
    }

    private IEnumerable<MenuItemViewModel> ExistingFormsChildren(MasterEntity masterEntity)
    {
        if (_recordsEntityFormCopyMenuItemProvider.GetExistingItem(PopulateForm, masterEntity) is { } existingItem)
        {
            yield return existingItem;
        }
    }

    private void PermissionServiceOnPermissionsUpdated(object sender, EventArgs e)
    {
        // Rebuilds through the dispatch service rather than on the thread that raised the event.
        // The call is not awaited and is given no cancellation.
        _uiContext.DispatchService.InvokeAsync(RefreshChildren, CancellationToken.None);
    }

    private void DestroyChildren()
    {
        if (_children != null)
        {
            _children.ChildVisibilityChanged -= ChildrenOnChildVisibilityChanged;
            _children.Destroy();
        }
    }

    private void ChildrenOnChildVisibilityChanged(object sender, EventArgs e)
    {
        CheckHasValidCopyToForms();
    }

    private void CheckHasValidCopyToForms()
    {
        // Separators are excluded from the count. A menu with one visible creatable form and two
        // separators counts 1 and reports false; two visible items would report true.
        HasValidCopyToForms = Children.Count(x => x.IsVisible && !x.IsSeparator) > 1;
    }

    private void PopulateForm(TargetFormInfo targetFormInfo,
        Func<string> createFormFunc)
    {
        // The entity data is read when an item runs, not when the menu is built. targetFormInfo is
        // not used here.
        if (_entitySource != null)
        {
            _uiContext.PopulateForm(_copyService, createFormFunc, _entitySource.GetEntityData());
        }
    }

    public override void Destroy()
    {
        // Unsubscribes first so that a later permission update cannot queue a rebuild of children
        // that are being destroyed.
        _permissionService.PermissionsUpdated -= PermissionServiceOnPermissionsUpdated;
        DestroyChildren();
        base.Destroy();
    }
}
