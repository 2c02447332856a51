/*
 * Builds the menu for copying person details from this form into another form. Its children come
 * from the menu item provider: creatable-form items, a separator when there are any, and the
 * existing-form item last. The menu is rebuilt when permissions change, with the rebuild queued on
 * the dispatcher. Choosing an item opens entity selection for the target form. The selected data
 * then fills the form produced by the item's create function, through the copy service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.General
{
    public class CopyToFormActionViewModel : BaseFormActionMenuViewModel
    {
        private readonly IEntityFormCopyService _copyService;
        private readonly IRecordsEntityFormCopyMenuItemProvider _recordsEntityFormCopyMenuItemProvider;
        private readonly IPermissionService _permissionService;

        public CopyToFormActionViewModel(ILogger<CopyToFormActionViewModel> logger,
            IUiContext context,
            IEntityFormCopyService copyService,
            IRecordsEntityFormCopyMenuItemProvider recordsEntityFormCopyMenuItemProvider,
            IPermissionService permissionService)
            : base(logger, context, Resources.Records_CopyDetails)
        {
            _copyService = copyService;
            _recordsEntityFormCopyMenuItemProvider = recordsEntityFormCopyMenuItemProvider;
            _permissionService = permissionService;
        }

        public override FormActionDisplayType DisplayType => FormActionDisplayType.MainButton;

        public override void Initialize(IForm form, IFormAction formAction)
        {
            base.Initialize(form, formAction);

            // Permission changes can alter which forms are creatable, so the handler rebuilds the
            // menu; Destroy detaches it.
            _permissionService.PermissionsUpdated += PermissionServiceOnPermissionsUpdated;

            RefreshChildren();
        }

        private void RefreshChildren()
        {
            // Old children are destroyed before replacement; the null-conditional covers the first
            // call, when there are none yet.
            Children?.ForEach(x => x.Destroy());

            var menuItems = new List<MenuItemViewModel>();

            var creatableItems = _recordsEntityFormCopyMenuItemProvider
                .GetCreatableItems(MasterEntity.Person, SelectEntitiesAndPopulateForm)
                .ToList();

            // The separator is added only after creatable items, so with none the menu holds just
            // the existing-form item.
            if (creatableItems.Any())
            {
                menuItems.AddRange(creatableItems);
                menuItems.Add(new SeparatorMenuItemViewModel(_logger));
            }

            var existingItem = _recordsEntityFormCopyMenuItemProvider
                .GetExistingItem(MasterEntity.Person, SelectEntitiesAndPopulateForm);

            // The existing-form item is always present, in last position.
            menuItems.Add(existingItem);

            Children = menuItems;
        }
        
        private void PermissionServiceOnPermissionsUpdated(object sender, EventArgs e)
        {
            // The rebuild is queued through InvokeAsync rather than run inside the event.
            Context.DispatchService.InvokeAsync(RefreshChildren);
        }

        /// <summary>
        /// Passed to the provider as each item's callback; createFormFunc is called only once
        /// entity selection returns data.
        /// </summary>
        private void SelectEntitiesAndPopulateForm(string targetFormName, Func<string> createFormFunc)
        {
            Context.NavigateSelectEntitiesFromFormViewModel(Form, targetFormName, data =>
            {
                Context.PopulateForm(_copyService, createFormFunc, data);
            });
        }

        public override void Destroy()
        {
            base.Destroy();

            _permissionService.PermissionsUpdated -= PermissionServiceOnPermissionsUpdated;
        }
    }
}
