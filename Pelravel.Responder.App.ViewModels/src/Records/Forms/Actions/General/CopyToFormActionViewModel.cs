/*
 * Builds a copy-details menu for a form. Its entries come from a provider: first the creatable
 * forms, then a separator, then at most one existing-form entry. Choosing an entry opens entity
 * selection from the current form, and when data comes back the copy service fills a new or
 * existing form. The menu is rebuilt every time permissions change, and the action is visible only
 * while the current collection reports a visible child. Initialize must run before use, and
 * Destroy removes the subscriptions it adds.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;

public class CopyToFormActionViewModel(
    ILogger<CopyToFormActionViewModel> logger,
    IUiContext context,
    IEntityFormCopyService copyService,
    IRecordsEntityFormCopyMenuItemProvider recordsEntityFormCopyMenuItemProvider,
    IPermissionService permissionService)
    : BaseFormActionMenuViewModel(logger, context, Resources.Records_CopyDetails)
{
    private MenuItemCollection? _children;

    /// <summary>
    /// False before Initialize, because no collection exists until RefreshChildren first runs.
    /// </summary>
    public override bool IsVisible => _children is not null && _children.HasVisibleChildren;

    public override void Initialize(IForm? form, IFormAction? formAction,
        INavigationContext navigationContext)
    {
        base.Initialize(form, formAction, navigationContext);
        permissionService.PermissionsUpdated += PermissionServiceOnPermissionsUpdated;
        // Builds the first menu straight away; after this, only permission updates trigger a
        // rebuild.
        RefreshChildren();
    }

    private void RefreshChildren()
    {
        // Releases the previous collection first, so its visibility events no longer reach this
        // view model once it is replaced.
        DestroyChildren();

        _children = new MenuItemCollection(CreateChildren());
        _children.ChildVisibilityChanged += ChildrenOnChildVisibilityChanged;
        Children = _children;
        // The new collection may have different visible entries, so bindings are told to read
        // IsVisible again.
        RaisePropertyChanged(nameof(IsVisible));
    }

    /// <summary>
    /// A lazy iterator, so the provider is called only when MenuItemCollection enumerates it.
    /// </summary>
    private IEnumerable<MenuItemViewModel> CreateChildren()
    {
        foreach (var child in CreatableChildren())
        {
            yield return child;
        }

        // The separator is always yielded, even when one or both groups are empty.
        yield return _uiContext.CreateSeparatorMenuItem();

        foreach (var child in ExistingChildren())
        {
            yield return child;
        }
    }

    private IEnumerable<MenuItemViewModel> CreatableChildren()
    {
        return recordsEntityFormCopyMenuItemProvider.GetCreatableItems(SelectEntitiesAndPopulateForm,
            MasterEntity.Incident);
    }

    private IEnumerable<MenuItemViewModel> ExistingChildren()
    {
        var child =
            recordsEntityFormCopyMenuItemProvider.GetExistingItem(SelectEntitiesAndPopulateForm,
                MasterEntity.Incident);
        // The provider may return no existing-form entry, and then that group is empty.
        if (child is null)
        {
            yield break;
        }

        yield return child;
    }

    private void PermissionServiceOnPermissionsUpdated(object? sender, EventArgs e)
    {
        // Queues the rebuild on the dispatch service instead of running it inside the event
        // handler, with no cancellation.
        Context.DispatchService.InvokeAsync(RefreshChildren, CancellationToken.None);
    }

    /// <summary>
    /// The provider uses this as the click handler for every entry. targetFormInfo and
    /// createFormFunc come from the chosen entry, and Form and NavigationContext are read at click
    /// time. PopulateForm runs only when selection returns data.
    /// </summary>
    private void SelectEntitiesAndPopulateForm(TargetFormInfo targetFormInfo, Func<string> createFormFunc)
    {
        Context.NavigateSelectEntitiesFromFormViewModel(Form,
            targetFormInfo,
            data => Context.PopulateForm(copyService, createFormFunc, data, NavigationContext));
    }


    private void ChildrenOnChildVisibilityChanged(object? sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(IsVisible));
    }

    private void DestroyChildren()
    {
        if (_children is not null)
        {
            _children.ChildVisibilityChanged -= ChildrenOnChildVisibilityChanged;
            _children.Destroy();
        }
    }

    /// <summary>
    /// Unsubscribes from permissions so later updates no longer rebuild this menu, then releases
    /// the children.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        permissionService.PermissionsUpdated -= PermissionServiceOnPermissionsUpdated;
        DestroyChildren();
    }
}
