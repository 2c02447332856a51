/*
 * Copies the value of another node or expression into the calculated target field.
 * ActivateParameters builds one value source from the spec's path or expression. Calculate then
 * reads that source's current value and hands it to SetTargetFieldValue. Since the source's value
 * type is only known at run time, Calculate picks the matching typed interface before reading.
 * Activation has to come first, because Calculate reads the source that activation stores.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Date;

/// <summary>
/// Copy calculation behaviour, copies the value source value to the target field calculation
/// </summary>
public class CopyCalculationBehaviour : PrimitiveCalculationBehaviour
{
    /// <summary>
    /// The calculation behaviour specification
    /// </summary>
    private readonly CopyCalculatedValueSpec _calculationSpec;

    /// <summary>
    /// The value source from which to copy the value
    /// </summary>
    private IValueSource? _valueSource;

    /// <summary>
    /// Initializes a new instance of the <see cref="CopyCalculationBehaviour"/> class.
    /// </summary>
    /// <param name="logger">The application logger</param>
    /// <param name="calculationSpec">The calculation behaviour specification</param>
    /// <param name="valueSourceFactory">The value source factory</param>
    public CopyCalculationBehaviour(
        ILogger<CopyCalculationBehaviour> logger,
        CopyCalculatedValueSpec calculationSpec,
        IValueSourceFactory valueSourceFactory)
        : base(logger, calculationSpec, valueSourceFactory)
    {
    this._calculationSpec = calculationSpec;
    }

    /// <inheritdoc/>
    protected override void ActivateParameters()
    {
    base.ActivateParameters();
    // The source is kept untyped, unlike the string source in the lookup behaviour. This lets one
    // copy spec feed fields of any value type, with Calculate resolving the concrete type on each
    // run.
    this._valueSource = this.ActivatePathOrExpressionParameter(this._calculationSpec);
    }

    /// <inheritdoc/>
    protected override void Calculate(IFormUpdateContext context)
    {
        // The cases are tried in order, so a source that matches more than one case is handled by
        // the first one listed. For example, a source typed as IValueSource<int?> is copied as a
        // nullable int even if a later case would also accept it.
        switch (this._valueSource)
        {
            // Each typed case reads Value through its own generic interface. A null value, such as
            // an empty date, is passed on to SetTargetFieldValue unchanged.
            case IValueSource<int?> intValueSource:
                this.SetTargetFieldValue(intValueSource.Value, context);
                break;
            case IValueSource<bool?> boolValueSource:
                this.SetTargetFieldValue(boolValueSource.Value, context);
                break;
            case IValueSource<double?> numberValueSource:
                this.SetTargetFieldValue(numberValueSource.Value, context);
                break;
            case IValueSource<DateOnly?> dateValueSource:
                this.SetTargetFieldValue(dateValueSource.Value, context);
                break;
            case IValueSource<TimeOnly?> timeValueSource:
                this.SetTargetFieldValue(timeValueSource.Value, context);
                break;
            case IValueSource<YearMonth?> yearMonthValueSource:
                this.SetTargetFieldValue(yearMonthValueSource.Value, context);
                break;
            case IValueSource<DateTimeOffset?> timestampValueSource:
                this.SetTargetFieldValue(timestampValueSource.Value, context);
                break;
            case IValueSource<GeoCoordinate?> geoCoordinateValueSource:
                this.SetTargetFieldValue(geoCoordinateValueSource.Value, context);
                break;
            case IValueSource<PhotosValue?> photosValueSource:
                this.SetTargetFieldValue(photosValueSource.Value, context);
                break;
            case IValueSource<SignatureValue?> signatureValueSource:
                this.SetTargetFieldValue(signatureValueSource.Value, context);
                break;
            case IValueSource<CommentValue?> commentValueSource:
                this.SetTargetFieldValue(commentValueSource.Value, context);
                break;
            // The object case comes last, so any of the specific value types listed above is
            // matched before this general one.
            case IValueSource<object> objectValueSource:
                this.SetTargetFieldValue(objectValueSource.Value, context);
                break;
            // A source that matches none of the cases fails the calculation with
            // NotSupportedException, and the message names the source's run-time type.
            default:
                throw new NotSupportedException($"Unsupported value source, found {this._valueSource!.GetType()}");
        }
    }
}
