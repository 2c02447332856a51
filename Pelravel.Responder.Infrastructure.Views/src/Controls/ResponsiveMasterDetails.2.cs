using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

    public class ResponsiveMasterDetails : Control
    {
        public static readonly GridLength DefaultMasterWidth = new GridLength(340);

        public static readonly GridLength FullWidth = new GridLength(1, GridUnitType.Star);

        public static readonly RoutedEvent DisplayChangedEvent =
            EventManager.RegisterRoutedEvent("DisplayChanged",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(ResponsiveMasterDetails));

        public static readonly DependencyProperty MinContentSizeProperty =
            DependencyProperty.Register("MinContentSize",
                                        typeof(double),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(400.0));

        public static readonly DependencyProperty IsMasterOnlyProperty =
            DependencyProperty.Register("IsMasterOnly",
                                        typeof(bool),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(false, PropertyChangedCallback));

        public static readonly DependencyProperty DisplayProperty =
            DependencyProperty.Register("Display",
                                        typeof(DisplayType),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(DisplayType.Expanded, DisplayTypeChanged, CoerceValueCallback));

        public static readonly DependencyProperty MasterWidthProperty =
            DependencyProperty.Register("MasterWidth",
                                        typeof(GridLength),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(DefaultMasterWidth));

        public static readonly DependencyProperty DetailProperty =
            DependencyProperty.Register("Detail",
                                        typeof(object),
                                        typeof(ResponsiveMasterDetails),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty DetailTemplateProperty =
            DependencyProperty.Register("DetailTemplate",
                                        typeof(DataTemplate),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty DetailTemplateSelectorProperty =
            DependencyProperty.Register("DetailTemplateSelector",
                                        typeof(DataTemplateSelector),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty MasterProperty =
            DependencyProperty.Register("Master",
                                        typeof(object),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty MasterTemplateProperty =
            DependencyProperty.Register("MasterTemplate",
                                        typeof(DataTemplate),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty MasterTemplateSelectorProperty =
            DependencyProperty.Register("MasterTemplateSelector",
                                        typeof(DataTemplateSelector),
                                        typeof(ResponsiveMasterDetails),
                                        new PropertyMetadata(null));

        private bool _isInitialized;
        private bool _isUpdatingDisplay;

        private ActionCommand _showMasterCommand;
        private ActionCommand<object> _showDetailCommand;

        static ResponsiveMasterDetails()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponsiveMasterDetails),
                                                     new FrameworkPropertyMetadata(typeof(ResponsiveMasterDetails)));
        }

        public ResponsiveMasterDetails()
        {
            Loaded += OnLoaded;
        }


        /// <summary>
        /// Occurs when the display value of the control has been changed.
        /// </summary>
        public event RoutedEventHandler DisplayChanged
        {
            add { AddHandler(DisplayChangedEvent, value); }
            remove { RemoveHandler(DisplayChangedEvent, value); }
        }

        /// <summary>
        /// Gets the command responsible of showing the master view.
        /// </summary>
        /// <value>The command responsible of showing the master view.</value>
        public ICommand ShowMasterCommand => _showMasterCommand
                                ?? (_showMasterCommand = new ActionCommand(ShowMaster, CanShowMaster));

        /// <summary>
        /// Gets the command responsible of showing the detail view.
        /// </summary>
        /// <value>The command responsible of showing the detail view.</value>
        public ICommand ShowDetailCommand => _showDetailCommand
                                ?? (_showDetailCommand = new ActionCommand<object>(ShowDetails, CanShowDetails));

        /// <summary>
        /// Gets or sets the minimum size of the detail content.
        /// </summary>
        /// <value>The minimum size of the detail content.</value>
        public double MinContentSize
        {
            get { return (double) GetValue(MinContentSizeProperty); }
            set { SetValue(MinContentSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the a value that indicates if only the master view can be shown.
        /// </summary>
        /// <value>The is master only value.</value>
        public bool IsMasterOnly
        {
            get { return (bool) GetValue(IsMasterOnlyProperty); }
            set { SetValue(IsMasterOnlyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the display mode.
        /// </summary>
        /// <value>The display mode.</value>
        public DisplayType Display
        {
            get { return (DisplayType) GetValue(DisplayProperty); }
            set { SetValue(DisplayProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the master view.
        /// </summary>
        /// <value>The width of the master view.</value>
        public GridLength MasterWidth
        {
            get { return (GridLength) GetValue(MasterWidthProperty); }
            set { SetValue(MasterWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data used for the content of the detail view.
        /// </summary>
        /// <value>The details.</value>
        public object Detail
        {
            get { return GetValue(DetailProperty); }
            set { SetValue(DetailProperty, value); }
        }

        /// <summary>
        /// Gets or sets the template to use for the detail content.
        /// </summary>
        /// <value>The template to use for the detail content.</value>
        public DataTemplate DetailTemplate
        {
            get { return (DataTemplate) GetValue(DetailTemplateProperty); }
            set { SetValue(DetailTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the template selector to use for the detail content.
        /// </summary>
        /// <value>The template selector to use for the detail content.</value>
        public DataTemplateSelector DetailTemplateSelector
        {
            get { return (DataTemplateSelector) GetValue(DetailTemplateSelectorProperty); }
            set { SetValue(DetailTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data used for the content of the master view.
        /// </summary>
        /// <value>The master.</value>
        public object Master
        {
            get { return GetValue(MasterProperty); }
            set { SetValue(MasterProperty, value); }
        }

        /// <summary>
        /// Gets or sets the template to use for the master content.
        /// </summary>
        /// <value>The template to use for the master content.</value>
        public DataTemplate MasterTemplate
        {
            get { return (DataTemplate) GetValue(MasterTemplateProperty); }
            set { SetValue(MasterTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the template selector to use for the master content.
        /// </summary>
        /// <value>The template selector to use for the master content.</value>
        public DataTemplateSelector MasterTemplateSelector
        {
            get { return (DataTemplateSelector) GetValue(MasterTemplateSelectorProperty); }
            set { SetValue(MasterTemplateSelectorProperty, value); }
        }

        #region Loaded/Initialization

        /// <summary>
        /// Recalculates the layout and then indicate that the control has been initialized.
        /// </summary>
        /// <param name="sender">Sender of the routed loaded event.</param>
        /// <param name="e">The event contents.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribe from the Loaded event because its intent of this
            // event is for the initial state and not some arbitrary state.
            Loaded -= OnLoaded;

            // Initial state of the control could change at anytime
            InitializeLayout();
        }

        #endregion

        #region Layout

        /// <summary>
        /// The template's tree has been processed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Template new applied, recalculate layout
            RecalculateLayout();
        }

        /// <summary>
        /// Called when the size of the control has been changed.
        /// </summary>
        /// <param name="sizeInfo">Size change information.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Control has been resize, need to verify if minimum size is respected
            RecalculateLayout();
        }

        private void InitializeLayout()
        {
            RunUpdateDisplayAction(RecalculateLayoutUnsafe);

            _isInitialized = true;
        }

        /// <summary>
        /// Recalculate the layout.
        /// </summary>
        private void RecalculateLayout()
        {
            if (_isInitialized)
            {
                RunUpdateDisplayAction(RecalculateLayoutUnsafe);
            }
        }

        /// <summary>
        /// This method is not concurrency safe.
        /// </summary>
        private void RecalculateLayoutUnsafe()
        {
            if (double.IsNaN(ActualWidth) || ActualWidth <= 0)
            {
                // Not enough information to defined visibility
                return;
            }

            if (ActualWidth - MasterWidth.Value <= MinContentSize)
            {
                ShowMinimized();
            }
            else
            {
                ShowExpanded();
            }
        }

        /// <summary>
        /// Changes to expanded display mode.
        /// </summary>
        private void ShowExpanded()
        {
            Display = DisplayType.Expanded;
        }

        /// <summary>
        /// Changes to minimized display mode. If the current mode is expanded, minimized current
        /// display will be either Detail or Master-only (no Detail).
        /// </summary>
        private void ShowMinimized()
        {
            if (Display == DisplayType.Expanded)
            {
                Display = Detail != null && _isInitialized
                              ? DisplayType.Detail
                              : DisplayType.MasterOnly;
            }
        }

        /// <summary>
        /// Called when the is master only value has changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The dependency property contents.</param>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ResponsiveMasterDetails rmd)
            {
                if (rmd.IsMasterOnly)
                {
                    rmd.Display = DisplayType.MasterOnly;
                }
                else
                {
                    rmd.RecalculateLayout();
                }
            }
        }

        private static void DisplayTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ResponsiveMasterDetails rmd)
            {

                rmd.UpdateCommands();
                rmd.RaiseDisplayChanged();
            }
        }

        /// <summary>
        /// Coerce the Display property might not be the original value when the IsMasterOnly property is <code>true</code>.
        /// </summary>
        /// <param name="d">The dependency object whose value is being coerced.</param>
        /// <param name="basevalue">The value being coerced.</param>
        /// <returns>The new coerced value.</returns>
        private static object CoerceValueCallback(DependencyObject d, object basevalue)
        {
            if (d is ResponsiveMasterDetails rmd)
            {
                return rmd.IsMasterOnly
                           ? DisplayType.MasterOnly
                           : basevalue;
            }

            // No changed have been made, so return the original value
            return basevalue;
        }

        private void UpdateCommands()
        {
            _showMasterCommand?.RaiseCanExecuteChanged();
            _showDetailCommand?.RaiseCanExecuteChanged();
        }

        #endregion

        #region Commands execution

        #region ShowMaster

        private bool CanShowMaster()
        {
            return Display == DisplayType.Detail;
        }

        private void ShowMaster()
        {
            if (CanShowMaster())
            {
                Display = DisplayType.MasterOnly;
            }
        }

        #endregion

        #region ShowDetails

        private bool CanShowDetails(object detail)
        {
            return detail != null && Display <= DisplayType.MasterOnly;
        }

        private void ShowDetails(object detail)
        {
            if (CanShowDetails(detail))
            {
                Detail = detail;

                if (Display == DisplayType.MasterOnly)
                {
                    Display = DisplayType.Detail;
                }

            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Runs an action using an internal flag.
        /// </summary>
        /// <param name="action">The action to run.</param>
        private void RunUpdateDisplayAction(Action action)
        {
            if (!_isUpdatingDisplay)
            {
                _isUpdatingDisplay = true;

                action?.Invoke();
                _isUpdatingDisplay = false;
            }
        }

        /// <summary>
        /// Raises the <see cref="DisplayChangedEvent"/> routed event.
        /// </summary>
        private void RaiseDisplayChanged()
        {
            var routedEvent = new RoutedEventArgs(DisplayChangedEvent);
            RaiseEvent(routedEvent);
        }
    }
