using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls;
    public class ResponderWindowTitlePanel : Panel
    {
        public static readonly DependencyProperty WindowStateProperty =
            DependencyProperty.Register("WindowState", typeof (WindowState), typeof (ResponderWindowTitlePanel),
                                        new FrameworkPropertyMetadata(WindowState.Maximized,
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ForegroundProperty = TextElement.ForegroundProperty.AddOwner(typeof (ResponderWindowTitlePanel),
                                                               new FrameworkPropertyMetadata(SystemColors.ControlTextBrush,
                                                                                             FrameworkPropertyMetadataOptions.Inherits));

        #region Fields

        /// <summary>
        /// Contains a collection of object that hosts this display.
        /// </summary>
        private readonly VisualCollection _visualCollection;

        /// <summary>
        /// Icon of the window. Align left, at the most left position, and attempts to align center vertically.
        /// </summary>
        private FrameworkElement _icon;

        /// <summary>
        /// Title of the window. Align left, after the icon, and attempts to align center vertically.
        /// </summary>
        private FrameworkElement _title;

        /// <summary>
        /// Menu of the window. Align right, the the furthest left position of the buttons.
        /// </summary>
        /// <remarks>
        /// If its width is going to reach the buttons, its width will be reduced after the title
        /// has been given its minimum room.
        /// </remarks>
        private FrameworkElement _menu;

        /// <summary>
        /// Buttons of the window. Align right, at the most right position.
        /// </summary>
        private FrameworkElement _buttons;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets the default properties and initializes the visual collection.
        /// </summary>
        public ResponderWindowTitlePanel()
        {
            _visualCollection = new VisualCollection(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the state of the window the title panel is rendered in.
        /// </summary>
        /// <value>The state the of window the title panel is rendered for.</value>
        public WindowState WindowState
        {
            get { return (WindowState) GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a brush that describes the foreground color.
        /// </summary>
        /// <value>The System.Windows.Media.Brush that paints the foreground of the element. The default value is the system control text brush.</value>
        public Brush Foreground
        {
            get { return (Brush) GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        /// <summary>
        /// Gets the number of visual child elements within this element.
        /// </summary>
        /// <value>The number of visual child elements for this element.</value>
        protected override int VisualChildrenCount
        {
            get { return _visualCollection.Count; }
        }

        /// <summary>
        /// Gets or sets the window icon.
        /// </summary>
        /// <value>The window icon.</value>
        public FrameworkElement Icon
        {
            get { return _icon; }
            set { SetChild(ref _icon, value); }
        }

        /// <summary>
        /// Gets or sets the window title.
        /// </summary>
        /// <value>The window title.</value>
        public FrameworkElement Title
        {
            get { return _title; }
            set { SetChild(ref _title, value); }
        }

        /// <summary>
        /// Gets or sets the menu of the window.
        /// </summary>
        /// <value>The window's menu.</value>
        public FrameworkElement Menu
        {
            get { return _menu; }
            set { SetChild(ref _menu, value); }
        }

        /// <summary>
        /// Gets or sets the buttons of the window.
        /// </summary>
        /// <value>The window's buttons.</value>
        public FrameworkElement Buttons
        {
            get { return _buttons; }
            set { SetChild(ref _buttons, value); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Measures the size of the title panel child element.
        /// </summary>
        /// <param name="availableSize">The available size available to the title panel.</param>
        /// <returns>The size that the title panel wishes to occupy.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (IsValidSize(availableSize))
            {
                var newAvailableSize = new Size(availableSize.Width, double.PositiveInfinity);
                var newWidth = 0.0;
                var maxHeight = 0.0;
                foreach (var uiElement in _visualCollection.OfType<UIElement>())
                {
                    uiElement.Measure(newAvailableSize);
                    newWidth += uiElement.DesiredSize.Width;
                    maxHeight = Math.Max(uiElement.DesiredSize.Height, maxHeight);
                }
                if (newWidth > availableSize.Width)
                {
                    var excessWidth = newWidth - availableSize.Width;

                    if (Title != null)
                    {
                        var titleDesiredWidth = Title.DesiredSize.Width;
                        var titleMinDesiredWidth = Math.Min(titleDesiredWidth, Title.MinWidth);
                        var titleNewAvailableWidth = Math.Max(titleDesiredWidth - excessWidth, titleMinDesiredWidth);
                        Title.Measure(new Size(titleNewAvailableWidth, double.PositiveInfinity));
                        excessWidth -= titleDesiredWidth - Title.DesiredSize.Width;
                    }
                    if (Menu != null && excessWidth > 0)
                    {
                        var menuDesiredWidth = Menu.DesiredSize.Width;
                        Menu.Measure(new Size(Math.Max(0, menuDesiredWidth - excessWidth), double.PositiveInfinity));
                    }
                }
                return new Size(availableSize.Width, maxHeight);
            }

            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Using its previously measured size, performs the layout for the child elements of the title panel.
        /// </summary>
        /// <param name="finalSize">The desired size of this window title panel.</param>
        /// <returns>The actual size that the title panel used the position the element and its children.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var left = 0.0;
            var right = finalSize.Width;

            if (Icon != null)
            {
                Icon.Arrange(new Rect(0, CentreVerticalPosition(Icon, finalSize), Icon.DesiredSize.Width, Icon.DesiredSize.Height));
                left = Icon.DesiredSize.Width;
            }
            if (Title != null)
            {
                Title.Arrange(new Rect(left, CentreVerticalPosition(Title, finalSize), Title.DesiredSize.Width, Title.DesiredSize.Height));
                left = Title.DesiredSize.Width;
            }
            if (Buttons != null)
            {
                right = right - Buttons.DesiredSize.Width;
                Buttons.Arrange(new Rect(right, 0, Buttons.DesiredSize.Width, finalSize.Height));
            }
            if (Menu != null)
            {
                right = right - Menu.DesiredSize.Width;
                Menu.Arrange(new Rect(right, 0, Menu.DesiredSize.Width, finalSize.Height));
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Calculates the top so the <see cref="FrameworkElement"/> is vertically centered.
        /// </summary>
        /// <param name="fe">The <see cref="FrameworkElement"/> to center vertically.</param>
        /// <param name="finalSize">The size available the center the element into.</param>
        /// <returns>The appropriate value for the top position of the element.</returns>
        private double CentreVerticalPosition(FrameworkElement fe, Size finalSize)
        {
            return Math.Max(0, finalSize.Height - fe.DesiredSize.Height) / 2;
        }

        /// <summary>
        /// Overrides <see cref="Visual.GetVisualChild"/>, and returns a child at the specified index from a collection of child elements.
        /// </summary>
        /// <param name="index">The zero-based index of the requested child element in the collection.</param>
        /// <returns>The requested child element. This should not return null; if the provided index is out of range, an exception is thrown.</returns>
        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index > VisualChildrenCount - 1)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _visualCollection[index];
        }

        /// <summary>
        /// Sets they value of a child property with a new value.
        /// </summary>
        /// <param name="storage">The child property field.</param>
        /// <param name="value">The new child value to be set.</param>
        private void SetChild(ref FrameworkElement storage, FrameworkElement value)
        {
            if (!Equals(storage, value))
            {
                storage = value;
                OnChildrenChanged();
            }
        }

        /// <summary>
        /// Clears all children from the title panel and re-adds each child to the panel.
        /// </summary>
        private void OnChildrenChanged()
        {
            _visualCollection.Clear();
            AddChildIfNotNull(Icon);
            AddChildIfNotNull(Title);
            AddChildIfNotNull(Menu);
            AddChildIfNotNull(Buttons);
            InvalidateMeasure();
            InvalidateArrange();
            InvalidateVisual();
        }

        /// <summary>
        /// Adds a child to the title panel if it is not null.
        /// </summary>
        /// <param name="child">The new child system.windows.UIElement to be added.</param>
        private void AddChildIfNotNull(UIElement child)
        {
            if (child != null)
            {
                _visualCollection.Add(child);
            }
        }

        /// <summary>
        /// Determines if the size is valid (not empty or infinity).
        /// </summary>
        /// <param name="size">The size to be evaluated.</param>
        /// <returns><see langword="true"/> if the size is valid.</returns>
        private static bool IsValidSize(Size size)
        {
            return !size.IsEmpty && !double.IsInfinity(size.Width);
        }
        #endregion
    }
