/*
 * A WPF items control for a header bar with back and close commands, a title, a subtitle and a row
 * of action buttons, each held in a DetailBarItemPresenter container. Buttons that do not fit are
 * mirrored as menu items in an overflow menu found in the template. Data context, ItemsSource and
 * Items changes each queue a background invalidation of the bar and its PART_DetailBarPanel. After
 * each measure, a DetailBarItemsPanel below the bar posts UpdateOverflow with the overflowed
 * presenters in display order. The menu is rebuilt only when that sequence changes, and it is
 * shown only while one of its items is visible. The overflow methods do nothing until
 * OnApplyTemplate has found the menu parts.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// To use this detail bar, override the following in your root template:
    ///
    ///     //A primary icon button, i.e; an icon button with a banner
    ///     DetailBarPrimaryButtonStyle
    ///
    ///     //A primary menu button, i.e; one with an icon, banner and menu
    ///     DetailBarPrimaryMenuButtonStyle
    ///
    ///     //A secondary icon button, i.e; one with an icon
    ///     DetailBarSecondaryButtonStyle
    ///
    ///     //A secondary menu button, i.e; one with an larger icon and menu
    ///     DetailBarSecondaryMenuButtonStyle
    ///
    ///     //A button, usually a close button, with just an icon.
    ///     DetailBarIconButtonStyle
    ///
    ///     //A button with just a menu.
    ///     DetailBarIconMenuButtonStyle
    /// </summary>
    public class DetailBar : ItemsControl
    {
        #region Resource Keys

        /// <summary>
        /// Keys of the styles the root template must supply, one for each kind of bar button in the
        /// class summary; each key string equals its constant's name.
        /// </summary>
        public const string DetailBarPrimaryButtonStyle = "DetailBarPrimaryButtonStyle";
        public const string DetailBarSecondaryButtonStyle = "DetailBarSecondaryButtonStyle";
        public const string DetailBarPrimaryMenuButtonStyle = "DetailBarPrimaryMenuButtonStyle";
        public const string DetailBarSecondaryMenuButtonStyle = "DetailBarSecondaryMenuButtonStyle";
        public const string DetailBarIconButtonStyle = "DetailBarIconButtonStyle";
        public const string DetailBarIconMenuButtonStyle = "DetailBarIconMenuButtonStyle";

        #endregion Resource Keys

        #region Dependency Properties

        /// <summary>
        /// Run by ExecuteVisibleBackCommand, which only picks a bar whose command is non-null and
        /// can execute with a null parameter.
        /// </summary>
        public static readonly DependencyProperty BackCommandProperty = DependencyProperty.Register("BackCommand", typeof(ICommand), typeof(DetailBar), new PropertyMetadata(null));

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible, whereas CloseVisible defaults to Collapsed.
        /// </summary>
        public static readonly DependencyProperty BackVisibleProperty = DependencyProperty.Register("BackVisible", typeof(Visibility), typeof(DetailBar), new PropertyMetadata(Visibility.Visible));

        public Visibility BackVisible
        {
            get { return (Visibility)GetValue(BackVisibleProperty); }
            set { SetValue(BackVisibleProperty, value); }
        }

        public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register("CloseCommand", typeof(ICommand), typeof(DetailBar), new PropertyMetadata(null));

        public ICommand CloseCommand
        {
            get { return (ICommand)GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }

        public static readonly DependencyProperty CloseVisibleProperty = DependencyProperty.Register("CloseVisible", typeof(Visibility), typeof(DetailBar), new PropertyMetadata(Visibility.Collapsed));

        public Visibility CloseVisible
        {
            get { return (Visibility)GetValue(CloseVisibleProperty); }
            set { SetValue(CloseVisibleProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(DetailBar), new PropertyMetadata(null));

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleTemplateProperty = DependencyProperty.Register("TitleTemplate", typeof(DataTemplate), typeof(DetailBar), new PropertyMetadata(null));

        public DataTemplate TitleTemplate
        {
            get { return (DataTemplate)GetValue(TitleTemplateProperty); }
            set { SetValue(TitleTemplateProperty, value); }
        }

        public static readonly DependencyProperty SubTitleProperty = DependencyProperty.Register("SubTitle", typeof(object), typeof(DetailBar), new PropertyMetadata(null));

        public object SubTitle
        {
            get { return GetValue(SubTitleProperty); }
            set { SetValue(SubTitleProperty, value); }
        }

        public static readonly DependencyProperty SubTitleTemplateProperty = DependencyProperty.Register("SubTitleTemplate", typeof(DataTemplate), typeof(DetailBar), new PropertyMetadata(null));

        public DataTemplate SubTitleTemplate
        {
            get { return (DataTemplate)GetValue(SubTitleTemplateProperty); }
            set { SetValue(SubTitleTemplateProperty, value); }
        }

        public static readonly DependencyProperty RightAlignContentProperty = DependencyProperty.Register("RightAlignContent", typeof(object), typeof(DetailBar), new PropertyMetadata(null));

        public object RightAlignContent
        {
            get { return GetValue(RightAlignContentProperty); }
            set { SetValue(RightAlignContentProperty, value); }
        }

        /// <summary>
        /// Defaults to 320 device-independent units; this class never reads it itself.
        /// </summary>
        public static readonly DependencyProperty MinTitleWidthProperty = DependencyProperty.Register("MinTitleWidth", typeof(double), typeof(DetailBar), new PropertyMetadata(320.0));

        public double MinTitleWidth
        {
            get { return (double)GetValue(MinTitleWidthProperty); }
            set { SetValue(MinTitleWidthProperty, value); }
        }

        public static readonly DependencyProperty RightAlignContentVerticalAlignmentProperty = DependencyProperty.Register("RightAlignContentVerticalAlignment", typeof(VerticalAlignment), typeof(DetailBar), new PropertyMetadata(VerticalAlignment.Top));

        public VerticalAlignment RightAlignContentVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(RightAlignContentVerticalAlignmentProperty); }
            set { SetValue(RightAlignContentVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// Read only in OnApplyTemplate, where it becomes the BasedOn of the implicit TextBlock
        /// style in PART_Title's resources; it has no change callback, so a value set later is not
        /// applied until the template is applied again.
        /// </summary>
        public static readonly DependencyProperty TitleTextBaseStyleProperty = DependencyProperty.Register("TitleTextBaseStyle", typeof(Style), typeof(DetailBar), new PropertyMetadata(null));

        public Style TitleTextBaseStyle
        {
            get { return (Style)GetValue(TitleTextBaseStyleProperty); }
            set { SetValue(TitleTextBaseStyleProperty, value); }
        }

        public static readonly DependencyProperty SubTitleTextBaseStyleProperty = DependencyProperty.Register("SubTitleTextBaseStyle", typeof(Style), typeof(DetailBar), new PropertyMetadata(null));

        public Style SubTitleTextBaseStyle
        {
            get { return (Style)GetValue(SubTitleTextBaseStyleProperty); }
            set { SetValue(SubTitleTextBaseStyleProperty, value); }
        }

        #endregion Dependency Properties

        #region Private Fields

        /// <summary>
        /// Template parts set in OnApplyTemplate; they stay null if the template lacks them or they
        /// have another type, and every overflow method then does nothing.
        /// </summary>
        private Menu _overflowMenu;
        private MenuItem _overflowMenuItem;

        /// <summary>
        /// Presenters the overflow menu was last built from, compared in HasButtonUpdates; null
        /// until the first build, and reset to an empty list by ClearOverflow.
        /// </summary>
        private System.Collections.Generic.IReadOnlyCollection<DetailBarItemPresenter> _overflowButtons;
        private DetailBarPanel _detailBarPanel;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Makes the theme look up the default style keyed by the DetailBar type instead of
        /// ItemsControl's.
        /// </summary>
        static DetailBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DetailBar), new FrameworkPropertyMetadata(typeof(DetailBar)));
        }

        public DetailBar()
        {
            DataContextChanged += OnDataContextChanged;
        }

        #endregion Constructors

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _overflowMenu = Template.FindName("PART_OverflowMenu", this) as Menu;
            _overflowMenuItem = Template.FindName("PART_OverflowMenuItem", this) as MenuItem;
            _detailBarPanel = Template.FindName("PART_DetailBarPanel", this) as DetailBarPanel;

            // Title and subtitle text inherit the base styles here, once per template application.
            ApplyBaseTitleStyle("PART_Title", TitleTextBaseStyle);
            ApplyBaseTitleStyle("PART_SubTitle", SubTitleTextBaseStyle);
        }

        /// <summary>
        /// Items that already are presenters are used as they are; any other item is wrapped in a
        /// new DetailBarItemPresenter from GetContainerForItemOverride.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is DetailBarItemPresenter;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DetailBarItemPresenter();
        }

        /// <summary>
        /// Data context, ItemsSource and Items changes all lead to the same deferred invalidation,
        /// because containers for new items are generated later, during layout.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DispatchInvalidatePanel();
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            DispatchInvalidatePanel();
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            DispatchInvalidatePanel();
        }

        private void ApplyBaseTitleStyle(string partName, Style baseStyle)
        {
            // Acts only when the presenter exists, a base style was given and the presenter's
            // resources hold an implicit TextBlock style; that style's BasedOn is replaced, so a
            // template without such a style gets no base style.
            var presenter = Template.FindName(partName, this) as ContentPresenter;
            if (presenter != null && baseStyle != null && presenter.Resources.Contains(typeof(TextBlock)))
            {
                ((Style)presenter.Resources[typeof(TextBlock)]).BasedOn = baseStyle;
            }
        }

        #endregion Overrides

        #region Private Methods

        private void DispatchInvalidatePanel()
        {
            // Queued at Background priority, below layout, render and data binding, so the
            // invalidation runs after the work that caused the change; each call queues its own
            // operation.
            Dispatcher?.BeginInvoke(new Action(InvalidatePanel), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void InvalidatePanel()
        {
            // Invalidates the bar and, if the template supplied it, PART_DetailBarPanel, through
            // the InvalidateFrameworkLayout helper.
            this.InvalidateFrameworkLayout();
            _detailBarPanel?.InvalidateFrameworkLayout();
        }

        internal void ClearOverflow()
        {
            // Every generated menu item is detached before the clear: the bindings on the item and
            // on its SvgIcon are cleared and the visibility handler removed, so discarded items
            // stop tracking their sources and calling back into this bar. The empty list in
            // _overflowButtons makes a later UpdateOverflow with an empty collection count as
            // unchanged.
            if (_overflowMenu != null && _overflowMenuItem != null)
            {
                _overflowButtons = new System.Collections.Generic.List<DetailBarItemPresenter>();

                foreach (var item in _overflowMenuItem.Items.OfType<MenuItem>())
                {
                    System.Windows.Data.BindingOperations.ClearAllBindings(item);
                    if (item.Icon is SvgIcon)
                    {
                        System.Windows.Data.BindingOperations.ClearAllBindings((SvgIcon)item.Icon);
                    }
                    item.IsVisibleChanged -= MenuItemOnIsVisibleChanged;
                }
                _overflowMenuItem.Items.Clear();
            }
        }

        internal void UpdateOverflow(System.Collections.Generic.IReadOnlyCollection<DetailBarItemPresenter> buttons)
        {
            if (_overflowMenu != null && _overflowMenuItem != null)
            {
                // Rebuilds only when the presenter sequence differs from the last one, because the
                // panel posts an update after every measure pass. Example: [A, B] followed by [A,
                // B] leaves the menu alone; [A, B] followed by [B] removes both items and adds one
                // for B.
                if (HasButtonUpdates(buttons))
                {
                    ClearOverflow();

                    _overflowButtons = buttons;
                    // Presenters become menu items in the order given, so the menu lists
                    // overflowed buttons in the panel's display order; each item's
                    // IsVisibleChanged runs the visibility check again.
                    foreach (var menuItem in buttons.Select(x =>
                    {
                        return x.ConvertToMenuItem();
                    }))
                    {
                        _overflowMenuItem.Items.Add(menuItem);
                        menuItem.IsVisibleChanged += MenuItemOnIsVisibleChanged;
                    }
                }
            }
            // Runs even when nothing was rebuilt, so every call refreshes the menu's visibility.
            CalculateOverflowVisibility();
        }

        private void MenuItemOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            CalculateOverflowVisibility();
        }

        private void CalculateOverflowVisibility()
        {
            if (_overflowMenu != null && _overflowMenuItem != null)
            {
                // The overflow menu shows only while at least one item has Visibility.Visible;
                // when every menu item is collapsed or hidden, the menu is collapsed even though
                // buttons overflowed.
                var visible = _overflowMenuItem.HasItems && _overflowMenuItem.Items.Cast<MenuItem>().Any(item => item.Visibility == Visibility.Visible);
                _overflowMenu.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private bool HasButtonUpdates(System.Collections.Generic.IReadOnlyCollection<DetailBarItemPresenter> buttons)
        {
            // SequenceEqual compares element by element with the presenters' default equality, so
            // a change of order alone counts as an update.
            return _overflowButtons == null || !_overflowButtons.SequenceEqual(buttons);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Gives the bar a generic framework-element peer for UI automation.
            return new FrameworkElementAutomationPeer(this);
        }

        #endregion Private Methods

        #region Public Methods

        public static void ExecuteVisibleBackCommand(FrameworkElement relativeElement)
        {
            // Searches the visual descendants of relativeElement for the first bar that is
            // visible, enabled and whose BackCommand can execute with a null parameter, then
            // executes that command with null; when no bar qualifies, nothing happens.
            var detailBar = relativeElement.FindVisualChildren<DetailBar>().FirstOrDefault(x => x.IsVisible && x.IsEnabled && x.BackCommand != null && x.BackCommand.CanExecute(null));
            detailBar?.BackCommand?.Execute(null);
        }

        #endregion Public Methods
    }
}
