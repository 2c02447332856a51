/*
 * Dropdown button that raises Click on any mouse press and ignores hits while its dropdown is
 * open.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class AutoCompleteButton : System.Windows.Controls.Control
{
    public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool), typeof(AutoCompleteButton),
        new PropertyMetadata(false, OnIsDropDownOpenChanged));

    public event EventHandler Click;

    public bool IsDropDownOpen
    {
        get => (bool)GetValue(IsDropDownOpenProperty);
        set => SetValue(IsDropDownOpenProperty, value);
    }

    static AutoCompleteButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCompleteButton), new FrameworkPropertyMetadata(typeof(AutoCompleteButton)));
    }

    public AutoCompleteButton()
    {
        // It is not focusable, so pressing it leaves keyboard focus where it was.
        IsTabStop = false;
        Focusable = false;
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        Click?.Invoke(this, e);
        // Click fires before the base handler; marking the event handled stops the press from
        // bubbling to ancestors.
        e.Handled = true;
        base.OnMouseDown(e);
    }

    private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AutoCompleteButton button)
        {
            button.OnIsDropDownOpenChanged();
        }
    }

    private void OnIsDropDownOpenChanged()
    {
        // While the dropdown is open the button is skipped by hit-testing, so presses reach
        // whatever lies beneath and Click cannot fire until IsDropDownOpen is false again.
        IsHitTestVisible = !IsDropDownOpen;
    }
}
