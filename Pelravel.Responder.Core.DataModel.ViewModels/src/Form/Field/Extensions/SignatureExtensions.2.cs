/*
 * Moves signature data between the stored SignatureValue and the bindable signature used for
 * drawing, and tests whether a stored signature has any strokes.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions
{
    public static class SignatureExtensions
    {
        public static void Update(this IBindableSignatureValue bindableSignatureValue,
            SignatureValue? signature, double boundsWidth, double boundsHeight)
        {
            if (signature.HasValue)
            {
                bindableSignatureValue.Update(signature.Value.Strokes,
                    signature.Value.AvailableWidth, signature.Value.AvailableHeight,
                    boundsWidth,
                    boundsHeight);
            }
            else
            {
                // With no stored signature, the available size is set to the current bounds, so
                // the empty canvas uses the full area.
                bindableSignatureValue.Update(null,
                    boundsWidth, boundsHeight,
                    boundsWidth,
                    boundsHeight);
            }
        }

        public static SignatureValue? ToSignatureValue(this IBindableSignatureValue? signature)
        {
            if (signature != null)
            {
                var strokes = signature.Strokes;

                // An empty stroke array gives null, so a cleared pad is stored as no signature.
                if (strokes.Length > 0)
                {
                    return new SignatureValue
                    {
                        AvailableWidth = (int)signature.AvailableWidth,
                        AvailableHeight = (int)signature.AvailableHeight,
                        Strokes = strokes,
                    };
                }
            }

            return null;
        }

        public static bool HasValidSignature(this SignatureValue? signature)
        {
            if (signature.HasValue)
            {
                var value = signature.GetValueOrDefault();
                // A signature with a null or empty stroke array is not valid.
                if (value.Strokes != null)
                {
                    return value.Strokes.Length > 0;
                }
            }

            return false;
        }
    }
}
