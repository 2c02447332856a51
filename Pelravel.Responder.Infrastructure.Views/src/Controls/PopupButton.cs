/*
 * Button that owns a drop-down whose open state is the IsDropDownOpen property. Up or Down opens
 * it when IsPopupEnabled allows. It closes on Escape, Up or Down, a press outside the captured
 * element, a wheel turn outside the popup, loss of keyboard focus, or a click on any ButtonBase
 * marked with ClosesOnClick. Opening moves keyboard focus to the first element of the popup
 * content. Closing releases mouse capture and, except on focus loss, refocuses the button.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class PopupButton : Button
{
    public static readonly DependencyProperty PopupContentProperty =
        DependencyProperty.Register(
            nameof(PopupContent), 
            typeof(object), 
            typeof(PopupButton),
            new PropertyMetadata(null));

    public object? PopupContent
    {
        get => GetValue(PopupContentProperty);
        set => SetValue(PopupContentProperty, value);
    }


    public static readonly DependencyProperty PopupContentTemplateProperty =
        DependencyProperty.Register(
            nameof(PopupContentTemplate), 
            typeof(DataTemplate), 
            typeof(PopupButton),
            new PropertyMetadata(null));

    public DataTemplate? PopupContentTemplate
    {
        get => (DataTemplate?)GetValue(PopupContentTemplateProperty);
        set => SetValue(PopupContentTemplateProperty, value);
    }


    public static readonly DependencyProperty PlacementProperty =
        DependencyProperty.Register(
            nameof(Placement),
            typeof(PlacementMode),
            typeof(PopupButton),
            new PropertyMetadata(PlacementMode.Bottom));

    public PlacementMode Placement
    {
        get => (PlacementMode)GetValue(PlacementProperty);
        set => SetValue(PlacementProperty, value);
    }


    public static readonly DependencyProperty IsPopupEnabledProperty =
        DependencyProperty.Register(
            nameof(IsPopupEnabled),
            typeof(bool),
            typeof(PopupButton),
            new PropertyMetadata(true));

    public bool IsPopupEnabled
    {
        get => (bool)GetValue(IsPopupEnabledProperty);
        set => SetValue(IsPopupEnabledProperty, value);
    }


    /// <summary>
    /// Can be set directly; this class's own opening path goes through OpenDropDown, which respects
    /// IsPopupEnabled.
    /// </summary>
    public static readonly DependencyProperty IsDropDownOpenProperty =
        DependencyProperty.Register(
            nameof(IsDropDownOpen),
            typeof(bool),
            typeof(PopupButton),
            new PropertyMetadata(false));

    public bool IsDropDownOpen
    {
        get => (bool)GetValue(IsDropDownOpenProperty);
        set => SetValue(IsDropDownOpenProperty, value);
    }


    public static readonly DependencyProperty SeparatorBrushProperty =
        DependencyProperty.Register(
            nameof(SeparatorBrush),
            typeof(Brush),
            typeof(PopupButton),
            new PropertyMetadata(Brushes.White));
    
    /// <summary>
    /// Template parts; either may be missing, and every use checks for null.
    /// </summary>
    private Popup? _popup;
    private ContentPresenter? _contentPresenter;

    public Brush SeparatorBrush
    {
        get => (Brush)GetValue(SeparatorBrushProperty);
        set => SetValue(SeparatorBrushProperty, value);
    }

    /// <summary>
    /// Meant for buttons inside the popup content; only ButtonBase elements react. Setting it to
    /// true makes their Click close the enclosing PopupButton.
    /// </summary>
    public static readonly DependencyProperty ClosesOnClickProperty =
        DependencyProperty.RegisterAttached(
            "ClosesOnClick", typeof(bool), typeof(PopupButton),
            new FrameworkPropertyMetadata(
                false,
                OnClosesOnClickChanged));

    public static void SetClosesOnClick(UIElement element, bool value)
    {
        element.SetValue(ClosesOnClickProperty, value);
    }

    public static bool GetClosesOnClick(UIElement element)
    {
        return (bool)element.GetValue(ClosesOnClickProperty);
    }

    static PopupButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupButton), new FrameworkPropertyMetadata(typeof(PopupButton)));
    }

    public PopupButton()
    {
        Keyboard.AddKeyDownHandler(this, OnKeyDown);
        // WPF raises the outside-press event only to the element holding mouse capture, so this
        // handler runs only while this button has capture.
        Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, OnMouseDownOutsideCapturedElement);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _popup = GetTemplateChild("PART_Popup") as Popup;
        _contentPresenter = GetTemplateChild("PART_PopupContentPresenter") as ContentPresenter;

        if (_popup is not null)
        {
            _popup.Opened += PopupOnOpened;
        }
    }

    private void PopupOnOpened(object? sender, EventArgs e)
    {
        // Moves focus into the popup so keyboard users can act on its content at once; does
        // nothing if the content presenter part is missing.
        _contentPresenter?.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
    }

    protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnIsKeyboardFocusWithinChanged(e);

        // Closes without refocusing, since calling Focus here would pull focus back to the button
        // just after it left.
        if ((bool)e.NewValue == false)
        {
            CloseDropDown(false);
        }
    }
    
    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (IsDropDownOpen == false)
        {
            if (DoesKeyOpenPopup(e))
            {
                OpenDropDown();
                // Marked handled only if the drop-down really opened, which IsPopupEnabled can
                // prevent.
                e.Handled = IsDropDownOpen;
            }
        }
        else
        {
            if (DoesKeyClosePopup(e))
            {
                CloseDropDown(true);
                e.Handled = true;
            }
        }
    }
    
    private void OnMouseDownOutsideCapturedElement(object? sender, MouseButtonEventArgs e)
    {
        // With no popup part the comparison yields null rather than false, so nothing closes in
        // that case.
        if (_popup?.IsMouseDirectlyOver == false)
        {
            CloseDropDown(true);
        }
    }

    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
        base.OnMouseWheel(e);

        if (IsDropDownOpen is false)
        {
            return;
        }
        
        // With a popup part, a wheel turn directly over the popup is left alone; without one, any
        // wheel turn closes the drop-down.
        if (_popup is not null)
        {
            if (_popup.IsMouseDirectlyOver is false)
            {
                CloseDropDown(true);
                e.Handled = true;
            }

            return;
        }
        
        CloseDropDown(true);
        e.Handled = true;
    }

    private void OpenDropDown()
    {
        if (IsPopupEnabled is false || IsDropDownOpen is true)
        {
            return;
        }
        
        IsDropDownOpen = true;
    }
    
    /// <summary>
    /// Always releases mouse capture, even if the drop-down was already closed. Only the focus-loss
    /// path passes false for focus.
    /// </summary>
    private void CloseDropDown(bool focus = true)
    {
        if (IsDropDownOpen is true)
        {
            IsDropDownOpen = false;
        }

        ReleaseMouseCapture();
        
        if (focus)
        {
            Focus();
        }
    }
    
    private static void OnClosesOnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ButtonBase buttonBase)
        {
            // Unsubscribing first keeps a repeated true from adding a second handler.
            buttonBase.Click -= PopupContentButtonOnClick;

            if ((bool)e.NewValue is true)
            {
                buttonBase.Click += PopupContentButtonOnClick;
            }
        }
    }
    
    private static void PopupContentButtonOnClick(object sender, RoutedEventArgs e)
    {
        // Finds the Popup through the clicked button's logical parents, then the owning
        // PopupButton through the popup's visual parents, and closes it with focus returned to
        // that button.
        Popup? popup = UIHelper.FindLogicalParent<Popup>((ButtonBase)sender);

        if (popup is not null)
        {
            PopupButton? popupButton = UIHelper.FindVisualParent<PopupButton>(popup);

            popupButton?.CloseDropDown();
        }
    }

    private static bool DoesKeyClosePopup(KeyEventArgs e)
    {
        // Up and Down both open and close, so either key toggles the drop-down.
        return e.Key == Key.Escape || DoesKeyOpenPopup(e);
    }

    private static bool DoesKeyOpenPopup(KeyEventArgs e)
    {
        return e.Key switch
        {
            Key.Up or Key.Down => true,
            _ => false
        };
    }
}
