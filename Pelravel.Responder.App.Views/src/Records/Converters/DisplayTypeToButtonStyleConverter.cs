/*
 * Maps a form action's display type to the name of a detail-bar button style, and the base class
 * resolves that name to a Style from resources. Primary actions get the primary style, while
 * Secondary and Overflow share the secondary one.
 */
using System;
using System.Windows;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class DisplayTypeToButtonStyleConverter : BaseDisplayTypeToButtonStyleConverter
    {
        private static DisplayTypeToButtonStyleConverter s_default;

        protected override string GetResourceName(FormActionDisplayType displayType)
        {
            switch (displayType)
            {
                case FormActionDisplayType.Primary:
                    return "DetailBarPrimaryButtonStyle";
                case FormActionDisplayType.Secondary:
                    return "DetailBarSecondaryButtonStyle";
                case FormActionDisplayType.Overflow:
                    return "DetailBarSecondaryButtonStyle";
                default:
                    throw new ArgumentOutOfRangeException(nameof(displayType), displayType, null);
            }
        }

        /// <summary>
        /// The instance is created on first read and reused afterwards, so bindings can share one
        /// stateless converter instead of declaring their own.
        /// </summary>
        public static DisplayTypeToButtonStyleConverter Default =>
            s_default ?? (s_default = new DisplayTypeToButtonStyleConverter());
    }
}
