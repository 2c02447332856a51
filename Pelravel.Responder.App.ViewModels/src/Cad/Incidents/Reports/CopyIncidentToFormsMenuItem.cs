/*
 * Builds an add menu whose children are entries for creating new forms, a separator, and at most
 * one entry for an existing form, all supplied by the records copy-menu provider. Choosing an
 * entry opens a dialog for selecting entities from the incident. The chosen data is then written
 * into the form that the entry's function creates or returns, and PostCreateAction runs. The
 * children are rebuilt on the UI dispatcher whenever permissions update. The menu is visible only
 * while some child is visible.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Reports
{
    public class CopyIncidentToFormsMenuItem : MenuItemViewModel, IParameterizedViewModel<ICadIncident>
    {
        private readonly IRecordsEntityFormCopyMenuItemProvider _recordsEntityFormCopyMenuItemProvider;
        private readonly IEntityFormCopyService _entityFormCopyService;
        private readonly IPermissionService _permissionService;
        private ICadIncident _incident;
        private MenuItemCollection _children;
        
        public CopyIncidentToFormsMenuItem(
            ILogger<CopyIncidentToFormsMenuItem> logger, 
            IUiContext uiContext, 
            IRecordsEntityFormCopyMenuItemProvider recordsEntityFormCopyMenuItemProvider,
            IEntityFormCopyService entityFormCopyService,
            IPermissionService permissionService)
            : base(logger, uiContext, Resources.Cad_Add)
        {
            _recordsEntityFormCopyMenuItemProvider = recordsEntityFormCopyMenuItemProvider;
            _entityFormCopyService = entityFormCopyService;
            _permissionService = permissionService;
        }

        /// <summary>
        /// Hidden until children exist, and tracks ChildVisibilityChanged so it follows
        /// permission-driven changes in the children.
        /// </summary>
        public override bool IsVisible => _children?.HasVisibleChildren ?? false;

        public Action PostCreateAction { get; set; }

        /// <summary>
        /// The incident must be set before RefreshChildren, since CreateChildren yields nothing
        /// while it is null.
        /// </summary>
        public void Initialize(ICadIncident model)
        {
            _incident = model;
            _permissionService.PermissionsUpdated += PermissionServiceOnPermissionsUpdated;
            RefreshChildren();
        }

        /// <summary>
        /// The old collection is unhooked and destroyed before the new one is built, so stale
        /// children no longer raise visibility events.
        /// </summary>
        private void RefreshChildren()
        {
            DestroyChildren();
            _children = new MenuItemCollection(CreateChildren());
            _children.ChildVisibilityChanged += ChildrenOnChildVisibilityChanged;
            Children = _children;
            RaisePropertyChanged(nameof(IsVisible));
        }

        /// <summary>
        /// The separator always sits between the creatable entries and the existing-form entry.
        /// </summary>
        private IEnumerable<MenuItemViewModel> CreateChildren()
        {
            if (_incident == null)
                yield break;

            foreach (var creatableChild in CreatableChildren())
            {
                yield return creatableChild;
            }

            yield return _uiContext.CreateSeparatorMenuItem();

            foreach (var existingChildren in ExistingChildren())
            {
                yield return existingChildren;
            }
        }

        private IEnumerable<MenuItemViewModel> CreatableChildren()
        {
            return _recordsEntityFormCopyMenuItemProvider.GetCreatableItems(ShowSelectEntitiesFromIncidentDialog,
                WorkflowBindingItem.IncidentNumber,
                WorkflowBindingItem.CaseNumber);
        }

        private IEnumerable<MenuItemViewModel> ExistingChildren()
        {
            // Returns an empty sequence when the provider has no existing-form entry, so the
            // collection never holds a null child.
            var existingItem = _recordsEntityFormCopyMenuItemProvider.GetExistingItem(ShowSelectEntitiesFromIncidentDialog, "CadDialogTag",
                WorkflowBindingItem.IncidentNumber,
                WorkflowBindingItem.CaseNumber);
            if (existingItem == null)
                yield break;

            yield return existingItem;
        }

        /// <summary>
        /// Passed to the provider as each entry's action; the dialog's result is forwarded together
        /// with the entry's form-creating function.
        /// </summary>
        private void ShowSelectEntitiesFromIncidentDialog(TargetFormInfo targetFormInfo, Func<string> createFormFunc)
        {
            CadNavigationExtensions.ShowSelectEntitiesFromIncidentDialog(_uiContext, targetFormInfo, (x) =>
            {
                SubmitSelectEntities(createFormFunc, x);
            }, _incident, false);
        }

        /// <summary>
        /// The form function runs even when no data was chosen. Entity data is copied only when
        /// both data and a non-empty client id exist. PostCreateAction runs in every case, e.g.
        /// with null data the form is still created and the dialog closed.
        /// </summary>
        private void SubmitSelectEntities(Func<string> createFormFunc, IIncidentImportData data)
        {
            var clientId = createFormFunc?.Invoke();
            if (data != null && !string.IsNullOrEmpty(clientId))
            {
                _entityFormCopyService.SetEntityData(clientId, data);
            }

            PostCreateAction?.Invoke();
        }

        /// <summary>
        /// The permission event is not assumed to arrive on the UI thread, so the rebuild is
        /// dispatched there.
        /// </summary>
        private void PermissionServiceOnPermissionsUpdated(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(RefreshChildren);
        }

        private void ChildrenOnChildVisibilityChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        private void DestroyChildren()
        {
            if (_children != null)
            {
                _children.ChildVisibilityChanged -= ChildrenOnChildVisibilityChanged;
                _children.Destroy();
            }
        }

        /// <summary>
        /// Unsubscribing from the permission service stops later updates from rebuilding children
        /// on a destroyed item.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            _permissionService.PermissionsUpdated -= PermissionServiceOnPermissionsUpdated;
            DestroyChildren();
        }
    }
}
