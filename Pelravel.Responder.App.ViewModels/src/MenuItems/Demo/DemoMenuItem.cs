/*
 * A top-level demo menu entry whose children are every injected DemoSubMenuItem. It is shown only
 * when the demo-tools feature is enabled and at least one child is available. Activate, Deactivate
 * and Destroy run the base behaviour first and then forward to each child.
 */
namespace Pelravel.Responder.App.ViewModels.MenuItems.Demo
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.App.ViewModels.Properties;
    using Pelravel.Responder.Core.Configuration.Services;
    using Pelravel.Responder.Infrastructure.Util.Extensions;
    using Pelravel.Responder.Infrastructure.ViewModels.Menu;

    public class DemoMenuItem : MainMenuItemViewModel
    {
        private readonly IEnumerable<DemoSubMenuItem> _subMenuItems;
        private readonly IFeatureService _featureService;

        public DemoMenuItem(ILogger<DemoMenuItem> logger, IEnumerable<DemoSubMenuItem> subMenuItems,
            IFeatureService featureService)
            : base(logger, Resources.App_DemoMenu, 200)
        {
            _subMenuItems  = subMenuItems;
            _featureService = featureService;
            // Children are sorted by their own Index, so a child with index 0 is listed first.
            this.Children = _subMenuItems.OrderBy(x => x.Index).ToList<MenuItemViewModel>();
        }

        /// <summary>
        /// With no injected children, Any is false and the menu is hidden.
        /// </summary>
        public override bool IsAvailable => _featureService.IsDemoToolsEnabled() && _subMenuItems.Any(x => x.IsAvailable);

        public override void Activate()
        {
            base.Activate();

            _subMenuItems.ForEach(i => i.Activate());
        }

        public override void Deactivate()
        {
            base.Deactivate();

            _subMenuItems.ForEach(i => i.Deactivate());
        }

        /// <summary>
        /// Does nothing, because this entry only opens its children.
        /// </summary>
        public override void ExecuteCommand()
        {
        }

        public override void Destroy()
        {
            base.Destroy();

            _subMenuItems.ForEach(i => i.Destroy());
        }
    }
}
