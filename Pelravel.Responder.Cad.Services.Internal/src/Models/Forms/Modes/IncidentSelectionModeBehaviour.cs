/*
 * Hides the field until an incident type is chosen, then shows it in the mode given at
 * construction, which is Editable by default. The base class re-runs Evaluate whenever either
 * incident type field changes.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes
{
    public class IncidentSelectionModeBehaviour : BaseIncidentTypeSelectionModeBehaviour
    {
        #region Constructors and Destructor

        public IncidentSelectionModeBehaviour(IFormIRFBehaviourInternal irfBehaviour, FormMode selectedMode = FormMode.Editable) : base(irfBehaviour)
        {
            _selectedMode = selectedMode;
        }

        #endregion

        #region Fields

        private readonly FormMode _selectedMode;

        #endregion

        #region Methods
        
        protected override void Evaluate(IFormUpdateContext context)
        {
            // Only the main IncidentTypeField's value decides the result. A change on the simple
            // incident type field re-runs this same check against that value.
            Field.SetIntrinsicMode(
                IRFBehaviour.IncidentTypeField.Value == null
                    ? new FieldMode(FormMode.Hidden)
                    : new FieldMode(_selectedMode), context);
        }

        #endregion
    }
}
