/*
 * Reports whether the root form was filled from a scanned barcode. It subscribes to nothing, so
 * the flag is read only when evaluated, and a later change on the form does not by itself trigger
 * re-evaluation.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class FromBarcodeCondition : BaseCondition
    {
        private readonly IEditableForm _rootForm;

        public FromBarcodeCondition(IEditableForm rootForm)
        {
            _rootForm = rootForm;
        }

        public override void Deactivate()
        {
        }

        protected override void ActivateInternal()
        {
        }

        protected override bool Evaluate()
        {
            return _rootForm.IsFromBarcode;
        }
    }
}
