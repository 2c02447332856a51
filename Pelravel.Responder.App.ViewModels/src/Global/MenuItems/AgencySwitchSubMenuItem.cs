/*
 * Menu sub-item for a single agency; it keeps the agency id next to the label and other settings
 * passed to the base menu item.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
{
    public class AgencySwitchSubMenuItem : MenuItemViewModel
    {
        public AgencySwitchSubMenuItem
        (
            ILogger<AgencySwitchSubMenuItem> logger,
            IUiContext uiContext,
            object label,
            string agencyId,
            ActionCommand command = null,
            string icon = null,
            int index = 0,
            string shortcutLabel = null,
            bool isCheckable = false,
            bool isChecked = false,
            bool isEnabled = true)
            : base(logger, uiContext, label, command, icon, index, shortcutLabel, isCheckable, isChecked, isEnabled)
        {
            AgencyId = agencyId;
        }
        
        public string AgencyId { get; }

        /// <summary>
        /// Every check-state change is immediately reverted without notification, so a click cannot
        /// move the check mark by itself. Only the owning menu's reset sets the check mark.
        /// </summary>
        protected override void OnIsCheckedChanged()
        {
            SetIsCheckedWithoutRaise(!IsChecked);
        }
    }
}
