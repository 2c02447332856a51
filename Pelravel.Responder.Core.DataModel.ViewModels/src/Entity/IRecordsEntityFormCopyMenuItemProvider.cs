/*
 * Defines how copy menu items are built, for creating a new form or opening an existing one, from
 * either a master entity or one or more workflow bindings. Each item is given a navigator to call
 * when it is chosen.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    /// <summary>
    /// The target form's id is passed as a function, so it is read only when the navigator calls
    /// it, not when the menu is built.
    /// </summary>
    public delegate void EntityCopyMenuNavigator(TargetFormInfo targetFormInfo, Func<string> targetFormIdFunc);
    
    public interface IRecordsEntityFormCopyMenuItemProvider
    {
        IEnumerable<MenuItemViewModel> GetCreatableItems(EntityCopyMenuNavigator navigator, MasterEntity masterEntity);
        
        IEnumerable<MenuItemViewModel> GetCreatableItems(EntityCopyMenuNavigator navigator, params WorkflowBindingItem[] workflowBindings);

        MenuItemViewModel GetExistingItem(EntityCopyMenuNavigator navigator, MasterEntity masterEntity,
            object dialogTag = null);

        /// <summary>
        /// Because workflowBindings is a params array, dialogTag has to be passed positionally, or
        /// set to null, before the bindings.
        /// </summary>
        MenuItemViewModel GetExistingItem(EntityCopyMenuNavigator navigator, object dialogTag = null,
            params WorkflowBindingItem[] workflowBindings);
    }
}
