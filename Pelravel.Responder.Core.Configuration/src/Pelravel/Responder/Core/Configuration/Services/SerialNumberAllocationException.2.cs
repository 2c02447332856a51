/*
 * Carries a categorized failure from serial number allocation. The constructor turns the
 * AllocationExceptionType into the base message through AllocationExceptionTypeToMessage and keeps
 * the category in Type, so callers can branch on it without parsing text.
 */
namespace Pelravel.Responder.Core.Configuration.Services;

public class SerialNumberAllocationException : Exception
{
    public SerialNumberAllocationException(AllocationExceptionType type)
        : base(AllocationExceptionTypeToMessage(type))
    {
        Type = type;
    }

    public AllocationExceptionType Type { get; }

    /// <summary>
    /// Maps each listed category to fixed text. Any other value throws ArgumentOutOfRangeException,
    /// and when called from the constructor that throw happens before the allocation exception is
    /// created.
    /// </summary>
    public static string AllocationExceptionTypeToMessage(AllocationExceptionType type) =>
        type switch
        {
            AllocationExceptionType.Unknown => "An unknown exception occurred.",
            AllocationExceptionType.PoolMissing => "The request pool type does not exist.",
            AllocationExceptionType.PoolNotSpecified => "The pool type was not specified.",
            AllocationExceptionType.PoolEmpty => "Serial numbers in the requested pool type are empty.",
            AllocationExceptionType.Permission => "Permission is denied.",
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
}
