/*
 * Combines two tokens into one that is cancelled as soon as either source token is cancelled. It
 * does this by creating a linked CancellationTokenSource and returning only its token.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class CancellationTokenExtensions
{
    public static CancellationToken CreateTokenLinkedWith(this CancellationToken first, CancellationToken second)
    {
        var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(first, second);
        return linkedCancellationTokenSource.Token;
    }
}
