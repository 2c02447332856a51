/*
 * Groups age variants: only P1Ibr counts as the P1 variant, and both IbrRange and Range count as
 * range variants.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public static class AgeFieldTypeVariantExtensions
{
    public static bool IsP1Variant(this AgeFieldTypeVariant variant)
    {
        return variant == AgeFieldTypeVariant.P1Ibr;
    }

    public static bool IsRangeVariant(this AgeFieldTypeVariant variant)
    {
        return variant is AgeFieldTypeVariant.IbrRange or AgeFieldTypeVariant.Range;
    }
}
