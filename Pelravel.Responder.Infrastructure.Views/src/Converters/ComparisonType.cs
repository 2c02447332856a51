namespace Pelravel.Responder.Infrastructure.Views.Converters
{
    /// <summary>
    /// Describes the types of comparisons for the <see cref="CompareConverter"/>.
    /// </summary>
    public enum ComparisonType
    {
        /// <summary>Equals Comparison Type.</summary>
        Equal,

        /// <summary>Not Equals Comparison Type.</summary>
        NotEqual,

        /// <summary>Greater Than Comparison Type.</summary>
        GreaterThan,

        /// <summary>Less Than Comparison Type.</summary>
        LessThan,

        /// <summary>Greater Than Or Equal To Comparison Type.</summary>
        GreaterThanOrEqual,

        /// <summary>Less Than Or Equal To Comparison Type.</summary>
        LessThanOrEqual,
    }
}
