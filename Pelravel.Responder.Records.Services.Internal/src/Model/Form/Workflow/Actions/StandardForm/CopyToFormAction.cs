/*
 * Offers the copy-to action only for forms whose configured entities include the incident entity.
 * The answer is computed once in Initialize from the provider's form-name map and cached, so
 * CanExecute does no lookup of its own.
 */
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.StandardForm
{
    public class CopyToFormAction : UIFormAction
    {
        #region Fields

        private readonly IEntitiesProvider _entitiesProvider;

        private bool _canExecute;

        #endregion

        public CopyToFormAction(IEntitiesProvider entitiesProvider)
            : base(UIActionType.CopyTo)
        {
            _entitiesProvider = entitiesProvider;
        }

        #region Overrides

        public override void Initialize(IFormInternal form, IFormUpdateContext context)
        {
            base.Initialize(form, context);

            // A form name missing from the map gives false rather than an error. A form that has
            // entities but none of them the incident entity also gives false.
            _canExecute = _entitiesProvider.FormNameToEntityMap.TryGetValue(form.Name, out var entities) &&
                          entities.Any(x => x.MasterEntity == MasterEntity.Incident);
        }

        #endregion

        public override bool CanExecute()
        {
            return _canExecute;
        }
    }
}
