/*
 * Converts between stored SignatureValue data and the bindable signature used by the pad, and
 * tests whether a stored signature has strokes.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions
{
    public static class SignatureExtensions
    {
        /// <summary>
        /// With no stored signature, the available size is set to the bounds themselves, so an
        /// empty pad's available size matches its bounds.
        /// </summary>
        public static void Update(this IBindableSignatureValue bindableSignatureValue, SignatureValue? signature, 
            double boundsWidth, double boundsHeight)
        {
            if (signature.HasValue)
            {
                bindableSignatureValue.Update(signature.Value.Strokes, signature.Value.AvailableWidth,
                    signature.Value.AvailableHeight, boundsWidth, boundsHeight);
            }
            else
            {
                bindableSignatureValue.Update(null, boundsWidth, boundsHeight, boundsWidth, boundsHeight);
            }
        }

        /// <summary>
        /// Returns null for a null bindable or for zero strokes, so an empty pad never produces an
        /// empty stored signature. Sizes are truncated to int: 607.9 becomes 607.
        /// </summary>
        public static SignatureValue? ToSignatureValue(this IBindableSignatureValue signature)
        {
            if (signature != null)
            {
                var strokes = signature.Strokes;

                if (strokes.Length > 0)
                {
                    return new SignatureValue
                    {
                        AvailableWidth = (int) signature.AvailableWidth,
                        AvailableHeight = (int) signature.AvailableHeight,
                        Strokes = strokes
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// A null signature, null strokes and an empty stroke array all count as invalid.
        /// </summary>
        public static bool HasValidSignature(this SignatureValue? signature)
        {
            return signature is {Strokes: not null} && signature.Value.Strokes.Length > 0;
        }
    }
}
