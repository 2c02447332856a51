/*
 * Builds a submenu of targets for copying an entity's data into a form, chosen by the source's
 * master entity type, and rebuilds it whenever permissions change. Initialize stores the source,
 * sets the label, subscribes to the permission event and builds the first children. Destroy
 * removes the subscription and destroys the children. Each provided item receives PopulateForm as
 * its callback, and that callback reads the source's entity data at the moment it is invoked.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults
{
    public class CopyToFormMenuItem : MenuItemViewModel, IParameterizedViewModel<string, IEntitySource>
    {
        private readonly IUiContext _context;
        private readonly IEntityFormCopyService _copyService;
        private readonly IRecordsEntityFormCopyMenuItemProvider _recordsEntityFormCopyMenuItemProvider;
        private readonly ICadEntityCopyMenuItemProvider _cadEntityCopyMenuItemProvider;
        private readonly IPermissionService _permissionService;
        private IEntitySource _entitySource;

        public CopyToFormMenuItem(ILogger<CopyToFormMenuItem> logger, IUiContext context, IEntityFormCopyService copyService, IRecordsEntityFormCopyMenuItemProvider recordsEntityFormCopyMenuItemProvider, ICadEntityCopyMenuItemProvider cadEntityCopyMenuItemProvider, IPermissionService permissionService) : base(logger)
        {
            _context = context;
            _copyService = copyService;
            _recordsEntityFormCopyMenuItemProvider = recordsEntityFormCopyMenuItemProvider;
            _cadEntityCopyMenuItemProvider = cadEntityCopyMenuItemProvider;
            _permissionService = permissionService;
        }

        public void Initialize(string label, IEntitySource entitySource)
        {
            _entitySource = entitySource;
            Label = label;
            // The handler is removed again in Destroy; until then the permission service holds a
            // reference to this item and triggers rebuilds of its children.
            _permissionService.PermissionsUpdated += PermissionServiceOnPermissionsUpdated;
            RefreshChildren();
        }

        private void RefreshChildren()
        {
            // Old children are destroyed before the list is replaced, so items from a previous
            // build are released.
            Children?.ForEach(x => x.Destroy());
            var children = new List<MenuItemViewModel>();
            var masterEntity = _entitySource?.GetMasterEntity();
            // With no source, or a source without a master entity, the menu ends up with no
            // children.
            if (masterEntity != null)
            {
                var list = _recordsEntityFormCopyMenuItemProvider.GetCreatableItems(masterEntity.Value, PopulateForm).ToList();
                children.AddRange(list);
                if (masterEntity.HasValue && masterEntity.Value == MasterEntity.Incident)
                {
                    var createIncidentMenuItem = _cadEntityCopyMenuItemProvider.GetCreateIncidentMenuItem(_entitySource);
                    children.Add(createIncidentMenuItem);
                }

                // A separator is added only when at least one creatable item or the
                // create-incident item comes before it, so the existing-form item never sits under
                // a lone separator.
                if (list.Any() || masterEntity.HasValue && masterEntity.Value == MasterEntity.Incident)
                {
                    children.Add(new SeparatorMenuItemViewModel(_logger));
                }

                var existingItem = _recordsEntityFormCopyMenuItemProvider.GetExistingItem(masterEntity.Value, PopulateForm);
                children.Add(existingItem);
            }

            Children = children;
        }

        private void PermissionServiceOnPermissionsUpdated(object sender, System.EventArgs e)
        {
            // The rebuild is handed to the context's dispatch service instead of running inside
            // the event handler.
            _context.DispatchService.InvokeAsync(RefreshChildren);
        }

        /// <summary>
        /// targetFormName is not used here: the form comes from createFormFunc. The entity data is
        /// read when the item is chosen, so it reflects the source at that moment.
        /// </summary>
        private void PopulateForm(string targetFormName, System.Func<string> createFormFunc)
        {
            if (_entitySource != null)
            {
                _context.PopulateForm(_copyService, createFormFunc, _entitySource.GetEntityData());
            }
        }

        public override void Destroy()
        {
            _permissionService.PermissionsUpdated -= PermissionServiceOnPermissionsUpdated;
            Children.ForEach(x => x.Destroy());
            base.Destroy();
        }
    }
}
