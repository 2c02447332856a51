/*
 * True when at least one child predicate is true, and false when there are none. Activation and
 * change tracking are inherited from the composite base.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public class OrCondition : BaseCompositeCondition
{
  #region Constructors and Destructors

  public OrCondition(IEnumerable<ICondition> predicates)
    : base(predicates)
  {
  }

  #endregion

  #region Other Methods

  protected override bool Evaluate()
  {
    return Predicates.Any(p => p.Value);
  }

  #endregion
}
