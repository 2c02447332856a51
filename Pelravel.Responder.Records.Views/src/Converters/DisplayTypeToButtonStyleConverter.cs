/*
 * Supplies resource keys for ordinary detail-bar buttons to the base style converter. Primary gets
 * its own style, while Secondary and Overflow share the secondary one.
 */
using System;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Views.Converters;

public class DisplayTypeToButtonStyleConverter : BaseDisplayTypeToButtonStyleConverter
{
    private static DisplayTypeToButtonStyleConverter? s_default;

    protected override string GetResourceName(FormActionDisplayType displayType)
    {
        return displayType switch
               {
                   FormActionDisplayType.Primary => "DetailBarPrimaryButtonStyle",
                   FormActionDisplayType.Secondary => "DetailBarSecondaryButtonStyle",
                   FormActionDisplayType.Overflow => "DetailBarSecondaryButtonStyle",
                   _ => throw new ArgumentOutOfRangeException(nameof(displayType), displayType, null)
               };
    }

    /// <summary>
    /// A single shared instance, created on first access, so markup can reference it through
    /// x:Static without declaring a resource.
    /// </summary>
    public static DisplayTypeToButtonStyleConverter Default
        => s_default ??= new DisplayTypeToButtonStyleConverter();
}
