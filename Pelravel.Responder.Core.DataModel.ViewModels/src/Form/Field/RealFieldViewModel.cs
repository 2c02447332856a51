/*
 * Screen model for an optional real-number field; number handling comes from the text-bound base,
 * and Unit passes the field's unit through unchanged, possibly null.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class RealFieldViewModel : BasePrimitiveTextBoundFieldViewModel<double?, IRealField>
{
    public RealFieldViewModel(IRealField realField, ILogger<RealFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
        : base(realField, logger, parentViewModel, formViewModelContext)
    {
    }

    public RealFieldTypeUnit? Unit => this.Field.Unit;
}
