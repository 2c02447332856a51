/*
 * Builds a serial-number allocation exception whose message comes from its
 * AllocationExceptionType. The type is also kept on the exception, so callers can branch on it
 * without parsing the message.
 */
namespace Pelravel.Responder.Core.Configuration.Services;

public class SerialNumberAllocationException : Exception
{
    public AllocationExceptionType Type { get; }

    public SerialNumberAllocationException(AllocationExceptionType type) : base(AllocationExceptionTypeToMessage(type))
    {
        Type = type;
    }

    public static string AllocationExceptionTypeToMessage(AllocationExceptionType type)
    {
        // Any type value without a listed message, such as an out-of-range cast, throws
        // ArgumentOutOfRangeException here, so constructing the exception itself fails with that
        // error.
        return type switch
        {
            AllocationExceptionType.Unknown => "An unknown exception occurred.",
            AllocationExceptionType.PoolMissing => "The request pool type does not exist.",
            AllocationExceptionType.PoolNotSpecified => "The pool type was not specified.",
            AllocationExceptionType.PoolEmpty => "Serial numbers in the requested pool type are empty.",
            AllocationExceptionType.Permission => "Permission is denied.",
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
        };
    }
}
