/*
 * Supplies resource keys for detail-bar menu buttons to the base style converter. Primary gets its
 * own menu style, while Secondary and Overflow share the secondary menu style.
 */
using System;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Views.Converters;

public class DisplayTypeToMenuButtonStyleConverter : BaseDisplayTypeToButtonStyleConverter
{
    private static DisplayTypeToMenuButtonStyleConverter? s_default;

    protected override string GetResourceName(FormActionDisplayType displayType)
    {
        return displayType switch
               {
                   FormActionDisplayType.Primary => "DetailBarPrimaryMenuButtonStyle",
                   FormActionDisplayType.Secondary => "DetailBarSecondaryMenuButtonStyle",
                   FormActionDisplayType.Overflow => "DetailBarSecondaryMenuButtonStyle",
                   _ => throw new ArgumentOutOfRangeException(nameof(displayType), displayType, null)
               };
    }

    /// <summary>
    /// A single shared instance, created on first access, for x:Static use in markup in place of a
    /// resource declaration.
    /// </summary>
    public static DisplayTypeToMenuButtonStyleConverter Default
        => s_default ??= new DisplayTypeToMenuButtonStyleConverter();
}
