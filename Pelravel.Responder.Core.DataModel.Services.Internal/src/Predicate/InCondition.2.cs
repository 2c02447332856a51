/*
 * True when one source's current value equals the value of any source in a fixed collection. Only
 * the tested source's change event is subscribed; the listed sources are read on each evaluation
 * but not watched.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public class InCondition<T> : BaseCondition
{
  #region Fields and Properties

  private readonly IValueSource<T?> _valueSource;

  private readonly ICollection<IValueSource<T>> _values;

  #endregion

  #region Constructors and Destructors

  public InCondition(IValueSource<T?> valueSource, ICollection<IValueSource<T>> values)
  {
    _valueSource = valueSource;
    _values = values;
  }

  #endregion

  #region Other Methods

  protected override bool Evaluate()
  {
    // A null tested value returns false before any comparison is made.
    if (_valueSource.Value == null)
    {
      return false;
    }

    return _values.Any(CompareToValue);
  }

  protected override void ActivateInternal()
  {
    _valueSource.InternalValueChanged += OnSourceChanged;
  }

  public override void Deactivate()
  {
    _valueSource.InternalValueChanged -= OnSourceChanged;
  }

  private bool CompareToValue(IValueSource<T> other)
  {
    // Calls Equals on the listed value; for example, tested 5 against listed values 3 and 5
    // matches on the second.
    return other.Value.Equals(_valueSource.Value);
  }

  #endregion
}
