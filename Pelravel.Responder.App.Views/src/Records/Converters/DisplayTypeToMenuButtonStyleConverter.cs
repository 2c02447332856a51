/*
 * Gives the same mapping as the plain button converter but returns menu-button style names.
 * Primary becomes the primary menu style, Secondary and Overflow become the secondary one, and the
 * inherited Convert turns the name into a Style.
 */
using System;
using System.Windows;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class DisplayTypeToMenuButtonStyleConverter : BaseDisplayTypeToButtonStyleConverter
    {
        private static DisplayTypeToMenuButtonStyleConverter s_default;

        protected override string GetResourceName(FormActionDisplayType displayType)
        {
            switch (displayType)
            {
                case FormActionDisplayType.Primary:
                    return "DetailBarPrimaryMenuButtonStyle";
                case FormActionDisplayType.Secondary:
                    return "DetailBarSecondaryMenuButtonStyle";
                case FormActionDisplayType.Overflow:
                    return "DetailBarSecondaryMenuButtonStyle";
                default:
                    // Only undefined enum values reach this branch. A bound value that is not a
                    // FormActionDisplayType never gets here, because the base class first turns it
                    // into Secondary.
                    throw new ArgumentOutOfRangeException(nameof(displayType), displayType, null);
            }
        }

        /// <summary>
        /// One instance is created lazily and shared by every binding that uses Default.
        /// </summary>
        public static DisplayTypeToMenuButtonStyleConverter Default =>
            s_default ?? (s_default = new DisplayTypeToMenuButtonStyleConverter());
    }
}
