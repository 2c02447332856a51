/*
 * Presents a dialog listing the create-menu items passed in through navigation parameters, grouped
 * by their Group property and showing only visible items. OnShown reads both parameters, copies
 * the items into MenuItems and configures a collection view over that list. Destroy releases the
 * view. OnShown must run before the view exists, and Destroy may run before or after it.
 */
namespace Pelravel.Responder.App.ViewModels.Main
{
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.Infrastructure.ViewModels.Collections;
    using Pelravel.Responder.Infrastructure.ViewModels.Context;
    using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
    using Pelravel.Responder.Infrastructure.ViewModels.Menu;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
    using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
    using Pelravel.Responder.App.ViewModels.Properties;
    using System.Collections.Generic;
    using System.Linq;

    public class CreateDialogViewModel : BaseDialogViewModel,
        IDestructible
    {
        private readonly IUiContext _uiContext;
        /// <summary>
        /// Parameter key for an optional bool that decides whether focus returns on close.
        /// </summary>
        public static string ShouldReturnFocusOnCloseParam = "ReturnFocusOnCloseParam";
        /// <summary>
        /// Parameter key for the CreateMenuItem sequence shown in the dialog.
        /// </summary>
        public static string ProvidersParam = "ProvidersParam";
        private ICollectionView _collectionView;

        public CreateDialogViewModel(ILogger<CreateDialogViewModel> logger, IUiContext uiContext)
            : base(logger)
        {
            _uiContext = uiContext;
            this.Title = Resources.App_CreateNew;
        }
        
        public List<CreateMenuItem> MenuItems { get; private set; }

        public bool ShouldReturnFocusOnClose { get; private set; }
        
        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);
            
            // A null or non-bool value falls back to true.
            this.ShouldReturnFocusOnClose = (p[ShouldReturnFocusOnCloseParam] as bool?) ?? true;
            this.MenuItems                = p.Get<IEnumerable<CreateMenuItem>>(ProvidersParam).ToList();

            _collectionView = _uiContext.CollectionViewManager.GetDefaultView(this.MenuItems);
            _collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
            // IsVisible is registered for live filtering so the filter is applied to items again
            // when that property changes, not only when the view is built.
            _collectionView.LiveFilteringProperties.Add("IsVisible");
            _collectionView.IsLiveFiltering = true;
            // The cast assumes every item in the view is a CreateMenuItem, which holds because the
            // view wraps MenuItems.
            _collectionView.Filter += o => FilterItems((CreateMenuItem)o);
        }

        private bool FilterItems(CreateMenuItem createMenuItem)
        {
            return createMenuItem.IsVisible;
        }
        
        public void Destroy()
        {
            // The null-conditional covers Destroy before OnShown, and clearing the field makes a
            // repeated Destroy a no-op.
            _collectionView?.Destroy();
            _collectionView = null;
        }
    }
}
