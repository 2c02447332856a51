/*
 * Builds the copy-to-incident menu items for an entity source and returns null when the source's
 * master entity type does not support the action, so the caller can leave that entry out. Creating
 * a new incident is offered only for vehicles, while adding to the current incident is offered for
 * both people and vehicles. Each item gets its own typed logger from the UI context's logger
 * factory and shares the provider's UI context and services. The items subscribe to service events
 * in their constructors, and only their Destroy detaches them.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Copying
{
    public class CadEntityCopyMenuItemProvider : BaseLoggingViewModel, ICadEntityCopyMenuItemProvider
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly ICadService _cadService;
        private readonly ICadIncidentCreationService _cadIncidentCreationService;

        public CadEntityCopyMenuItemProvider(
            ILogger<CadEntityCopyMenuItemProvider> logger,
            IUiContext uiContext,
            ICadService cadService,
            ICadIncidentCreationService cadIncidentCreationService) : base(logger, uiContext)
        {
            this._loggerFactory = uiContext.LoggerFactory;
            this._cadService = cadService;
            this._cadIncidentCreationService = cadIncidentCreationService;
        }

        public MenuItemViewModel? GetCreateIncidentMenuItem(IEntitySource entitySource)
        {
            // Anything other than Vehicle, Person included, gets no new-incident item.
            if (entitySource.GetMasterEntity() != MasterEntity.Vehicle)
                return null;

            return CreateCreateIncidentMenuItem(entitySource);
        }

        private MenuItemViewModel CreateCreateIncidentMenuItem(IEntitySource entitySource)
        {
            return new IncidentCreateAndCopyMenuItem(
                this.CreateLogger<IncidentCreateAndCopyMenuItem>(),
                _uiContext,
                _cadIncidentCreationService,
                entitySource);
        }

        public MenuItemViewModel? GetAddToCurrentIncidentMenuItem(IEntitySource entitySource)
        {
            // Reads as "neither Person nor Vehicle": a Person or Vehicle source passes and gets an
            // item, and any other type gets null.
            if (entitySource.GetMasterEntity() is not MasterEntity.Person and not  MasterEntity.Vehicle)
                return null;

            return CreateAddToCurrentIncidentMenuItem(entitySource);
        }

        private MenuItemViewModel CreateAddToCurrentIncidentMenuItem(IEntitySource entitySource)
        {
            return new AddToCurrentIncidentMenuItem(
                this.CreateLogger<AddToCurrentIncidentMenuItem>(),
                _uiContext,
                _cadService,
                entitySource);
        }

        /// <summary>
        /// The items are built with new rather than resolved, so their loggers are made here from
        /// the factory taken from the UI context in the constructor.
        /// </summary>
        private ILogger<T> CreateLogger<T>()
        {
            return _loggerFactory.CreateLogger<T>();
        }
    }
}
