/*
 * Computes a target field's value as the sum of one number read from every item of a list field.
 * Activation resolves the configured list path and subscribes to the list's item-added and
 * item-removed events, so any change to the items recalculates the total. Deactivate removes those
 * same handlers. For each item, the configured path is evaluated relative to that item. Number
 * sources count as their value, string sources are parsed, and anything else, null or unparseable
 * counts as 0.
 */
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation
{
    public class SumCalculationBehaviour : PrimitiveCalculationBehaviour
    {
        private readonly SumCalculatedValueSpec _calculationSpec;

        /// <summary>
        /// Stays null when the list path does not resolve to an internal list field, and Calculate
        /// then leaves the target untouched.
        /// </summary>
        private IInternalListField _listField;

        public SumCalculationBehaviour(
            ILogger<SumCalculationBehaviour> logger,
            SumCalculatedValueSpec calculationSpec,
            IValueSourceFactory valueSourceFactory) : base(logger, calculationSpec, valueSourceFactory)
        {
            _calculationSpec = calculationSpec;
        }

        protected override void ActivateParameters()
        {
            base.ActivateParameters();

            // The type pattern fails for null as well as for any other node type, so both cases
            // are logged and leave _listField null.
            if (ActivateExpressionParameter(_calculationSpec.ListPath) is IInternalListField listField)
            {
                _listField = listField;

                // Adding and removing items both go to the same handler, so the sum is recomputed
                // after either change. Deactivate must detach exactly these two handlers.
                _listField.InternalItemAdded += OnListItemsChanged;
                _listField.InternalItemRemoved += OnListItemsChanged;
            }
            else
            {
                Logger.LogError("Target path {listPath} was not a list field as expected", _calculationSpec.ListPath);
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // Guards against a failed activation, where no handlers were ever attached.
            if (_listField != null)
            {
                _listField.InternalItemAdded -= OnListItemsChanged;
                _listField.InternalItemRemoved -= OnListItemsChanged;
            }
        }

        protected override void Calculate(IFormUpdateContext context)
        {
            if (_listField != null)
            {
                // Example: three items whose values are 2.5, the string "3" and a null number give
                // 2.5 + 3 + 0 = 5.5. An empty list gives 0.
                double value = _listField.Children.Sum(GetItemValue);
                SetTargetFieldValue(value, context);
            }
        }

        /// <summary>
        /// The list argument is ignored. The whole list is summed again, using the context that the
        /// event supplied.
        /// </summary>
        private void OnListItemsChanged(IFormUpdateContext context, IInternalCompositeField listField)
        {
            Calculate(context);
        }

        private double GetItemValue(IListFieldItem listItem)
        {
            // A new value source is created per item and per calculation, so the same relative
            // path finds the matching field inside each item.
            IValueSource field = ValueSourceFactory.CreateExpressionValueSource(listItem, _calculationSpec.Path);
            switch (field)
            {
                // A source that is both a number source and a string source is read as a number,
                // because that case is tested first.
                case IValueSource<double?> numberField:
                    return GetValueAsInt(numberField);
                case IValueSource<string> stringValueSource:
                    return GetValueAsInt(stringValueSource);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the full parsed double, so "3.7" adds 3.7. Parsing uses the current culture's
        /// number format, and failure gives 0.
        /// </summary>
        private static double GetValueAsInt(IValueSource<string> stringValueSource)
        {
            return double.TryParse(stringValueSource.Value, out double val) ? val : 0;
        }

        private static double GetValueAsInt(IValueSource<double?> numberField)
        {
            // A number field with no value counts as 0, so it never breaks the sum.
            return numberField.Value ?? 0;
        }
    }
}
