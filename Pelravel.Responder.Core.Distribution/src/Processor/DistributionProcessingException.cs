/*
 * Thrown by a change processor that can't apply a change: the message says why, and Retryable
 * tells the batch runner whether the change should be tried again.
 */
namespace Pelravel.Responder.Core.Distribution.Processor;

public class DistributionProcessingException : Exception
{
    public DistributionProcessingException(string message, bool retryable) : base(message)
    {
        Retryable = retryable;
    }

    public bool Retryable { get; }
}
