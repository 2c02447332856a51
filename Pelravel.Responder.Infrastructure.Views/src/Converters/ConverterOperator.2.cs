/*
 * Two combining operators, And and Or, that a converter can select.
 */
namespace Pelravel.Responder.Infrastructure.Views.Converters
{
    /// <summary>Converter operator methods.</summary>
    public enum ConverterOperator
    {
        And,
        Or
    }
}
