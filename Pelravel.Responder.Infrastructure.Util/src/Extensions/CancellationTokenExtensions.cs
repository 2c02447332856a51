/*
 * Combines two tokens into one that is cancelled as soon as either source token is cancelled. It
 * does this by creating a linked CancellationTokenSource and returning only its token; the source
 * is disposed once its token is cancelled, which drops its registrations on both source tokens.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class CancellationTokenExtensions
{
    public static CancellationToken CreateTokenLinkedWith(this CancellationToken first, CancellationToken second)
    {
        var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(first, second);
        var linkedToken = linkedCancellationTokenSource.Token;
        linkedToken.Register(linkedCancellationTokenSource.Dispose);
        return linkedToken;
    }
}
