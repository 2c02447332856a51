/*
 * Builds the copy menu for a master entity: one entry per form that can be newly created to
 * receive the entity, plus one entry to pick an existing form. Each entry's command hands the
 * chosen form name and a form-id getter to the caller's navigator, which decides when to read the
 * id.
 */
namespace Pelravel.Responder.Records.ViewModels.Forms.Entity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Infrastructure.Util.Extensions;
    using Core.Configuration.Models.Shared;
    using Core.Configuration.Services;
    using Core.DataModel.ViewModels.Entity;
    using Core.DataModel.ViewModels.Navigation;
    using Infrastructure.ViewModels.Context;
    using Infrastructure.ViewModels.Menu;
    using Infrastructure.ViewModels.MvvmSupport.Command;
    using Microsoft.Extensions.Logging;
    using Properties;
    using Services;

    public class RecordsEntityFormCopyMenuItemProvider : IRecordsEntityFormCopyMenuItemProvider
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUiContext _context;
        private readonly IEntitiesService _entitiesService;
        private readonly IFormsService _formsService;
        private readonly IFeatureService _featureService;

        public RecordsEntityFormCopyMenuItemProvider(
            ILoggerFactory loggerFactory,
            IUiContext context,
            IEntitiesService entitiesService,
            IFormsService formsService,
            IFeatureService featureService)
        {
            _loggerFactory = loggerFactory;
            _context = context;
            _entitiesService = entitiesService;
            _formsService = formsService;
            _featureService = featureService;
        }

        public IEnumerable<MenuItemViewModel> GetCreatableItems(
            MasterEntity masterEntity,
            EntityCopyMenuNavigator navigator)
        {
            // Grouping by FormName keeps only the first available entity per form, so a form with
            // several matching entities appears once. For example, entities for forms F1, F1 and
            // F2 give two items, labelled from the first F1 entity and from the F2 entity. The
            // query is lazy and runs against the services again on each enumeration.
            return _entitiesService.GetAvailableEntities(masterEntity)
                .GroupBy(x => x.FormName)
                .Select(x => x.First())
                .Where(CanCreateForm)
                .Select(availableEntity => CreateAddToNewFormMenuItem(availableEntity, navigator));
        }

        public MenuItemViewModel GetExistingItem(
            MasterEntity masterEntity,
            EntityCopyMenuNavigator navigator)
        {
            // The dialog lists only forms filtered by this master entity, and the selected result
            // is turned into the navigator's name and id arguments.
            return new MenuItemViewModel(_loggerFactory.CreateLogger<MenuItemViewModel>(), Resources.Records_SelectExisting, new ActionCommand(() => ShowCopyToExistingFormDialog(masterEntity, e => navigator(e.TargetFormName, () => e.TargetFormId))));
        }

        private MenuItemViewModel CreateAddToNewFormMenuItem(EntityInfo entityInfo, EntityCopyMenuNavigator navigator)
        {
            // The new form is created only when the navigator calls the id getter, not when the
            // menu is built or clicked. With no navigator, the command does nothing.
            return new MenuItemViewModel(_loggerFactory.CreateLogger<MenuItemViewModel>(), $"{string.Format(Resources.Records_NewPrefix, entityInfo.Spec.Label)}", new ActionCommand(() => navigator?.Invoke(entityInfo.FormName, () => _formsService.CreateNewForm(entityInfo.FormName).Id)));
        }

        private void ShowCopyToExistingFormDialog(MasterEntity masterEntity, Action<EntityExistingFormResult> selectionAction)
        {
            _context.NavigateSelectExistingFormAsync(
                ExistingFormFilter.Create.WithMasterEntities(masterEntity),
                selectionAction);
        }

        /// <summary>
        /// Whether a form can be created is decided per form category by the feature service.
        /// </summary>
        private bool CanCreateForm(EntityInfo info)
        {
            return _featureService.IsFormCreatable(info.Spec.Category);
        }
    }
}
