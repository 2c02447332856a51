namespace Pelravel.Responder.Infrastructure.Views.Converters
{
    /// <summary>
    /// Describes the type of operator for <see cref="BoolJoinConverter"/>.
    /// </summary>
    public enum ConverterOperator
    {
        /// <summary>
        /// Represents an and operator.
        /// </summary>
        And,

        /// <summary>
        /// Represents an or operator.
        /// </summary>
        Or,
    }
}
