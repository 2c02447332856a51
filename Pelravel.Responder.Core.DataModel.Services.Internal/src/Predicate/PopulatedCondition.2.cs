/*
 * Inverts EmptyCondition, so it is true while the field is populated, and it reuses the same
 * complete-status subscription.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public class PopulatedCondition : EmptyCondition
{
  #region Constructors and Destructors

  public PopulatedCondition(IInternalField field)
    : base(field)
  {
  }

  #endregion

  #region Other Methods

  protected override bool Evaluate()
  {
    return !base.Evaluate();
  }

  #endregion
}
