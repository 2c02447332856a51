/*
 * A text-bound view model for a nullable double field that also exposes the field's optional
 * RealFieldTypeUnit as Unit.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class RealFieldViewModel : BasePrimitiveTextBoundFieldViewModel<double?, IRealField>
    {
        public RealFieldViewModel(IRealField realField, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext)
            : base(realField, parentViewModel, formViewModelContext)
        {
        }

        /// <summary>
        /// Null when the field has no unit.
        /// </summary>
        public RealFieldTypeUnit? Unit => Field.Unit;
    }
}
