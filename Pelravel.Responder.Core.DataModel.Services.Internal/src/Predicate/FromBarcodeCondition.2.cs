/*
 * Reports the root form's IsFromBarcode flag; activation registers no event handlers, so nothing
 * here triggers re-evaluation when the flag changes.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public class FromBarcodeCondition : BaseCondition
{
  #region Fields and Properties

  private readonly IEditableForm _rootForm;

  #endregion

  #region Constructors and Destructors

  public FromBarcodeCondition(IEditableForm rootForm)
  {
    _rootForm = rootForm;
  }

  #endregion

  #region Other Methods

  public override void Deactivate()
  {
  }

  protected override void ActivateInternal()
  {
  }

  protected override bool Evaluate()
  {
    // Read on each evaluation rather than stored at construction.
    return _rootForm.IsFromBarcode;
  }

  #endregion
}
