/*
 * Condition whose evaluation is always false; Default creates one shared instance on first access
 * and reuses it.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public class FalseCondition : BaseCondition
{
  #region Static members

  private static FalseCondition s_default;

  public static FalseCondition Default => s_default ?? (s_default = new FalseCondition());

  #endregion

  #region Other Methods

  protected override bool Evaluate()
  {
    return false;
  }

  /// <summary>
  /// With nothing to watch, activation and deactivation do nothing.
  /// </summary>
  protected override void ActivateInternal()
  {
  }

  public override void Deactivate()
  {
  }

  #endregion
}
