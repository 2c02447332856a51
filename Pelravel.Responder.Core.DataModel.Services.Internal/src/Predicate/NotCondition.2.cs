/*
 * Inverts a wrapped condition and forwards its lifecycle: activation subscribes to the inner
 * ValueChanged and then activates it, and deactivation reverses both steps.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public class NotCondition : BaseCondition
{
  #region Fields and Properties

  private readonly ICondition _condition;

  #endregion

  #region Constructors and Destructors

  public NotCondition(ICondition condition)
  {
    _condition = condition;
  }

  #endregion

  #region Other Methods

  protected override bool Evaluate()
  {
    return !_condition.Value;
  }

  protected override void ActivateInternal()
  {
    _condition.ValueChanged += OnSourceChanged;
    // Subscribing first lets a change raised during the inner activation reach this condition.
    _condition.Activate();
  }

  public override void Deactivate()
  {
    _condition.ValueChanged -= OnSourceChanged;
    _condition.Deactivate();
  }

  #endregion
}
