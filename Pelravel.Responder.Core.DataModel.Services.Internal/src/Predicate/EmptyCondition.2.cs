/*
 * True while the wrapped field is not populated. The field's complete-status event triggers
 * re-evaluation; it is subscribed on activation and removed on deactivation.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public class EmptyCondition : BaseCondition
{
  #region Fields and Properties

  private readonly IInternalField _field;

  #endregion

  #region Constructors and Destructors

  public EmptyCondition(IInternalField field)
  {
    _field = field;
  }

  #endregion

  #region Other Methods

  protected override bool Evaluate()
  {
    return !_field.IsPopulated;
  }

  protected override void ActivateInternal()
  {
    _field.InternalCompleteStatusChanged += OnSourceChanged;
  }

  public override void Deactivate()
  {
    _field.InternalCompleteStatusChanged -= OnSourceChanged;
  }

  #endregion
}
