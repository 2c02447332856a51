/*
 * Lets elements open a FlyoutControl inside the shared FlyoutPanel, and lets the flyout ask to be
 * closed. Attached properties turn an element into a trigger: a Button opens the flyout on Click,
 * and any other element opens it on a mouse press or Enter. A trigger either carries its flyout
 * directly or names one in an owner's AttachedFlyouts list. In the named case the owner is the
 * anchor, and a menu item places the flyout against its Menu. The close button and Escape raise
 * CloseClicked, which the panel handles, while setting IsOpen to false closes the panel directly.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
  public class FlyoutControl : HeaderedContentControl
  {
    /// <summary>
    /// This event is raised when the flyout asks to be closed, either by its close button or by the Escape key.
    /// </summary>
    public event EventHandler CloseClicked;

    public static readonly DependencyProperty HeaderPaddingProperty = DependencyProperty.Register(
        nameof(HeaderPadding), typeof(Thickness), typeof(FlyoutControl), new PropertyMetadata(new Thickness(4)));

    /// <summary>
    /// Describes the thickness of the Header in the flyout.
    /// </summary>
    public Thickness HeaderPadding
    {
      get => (Thickness)GetValue(HeaderPaddingProperty);
      set => SetValue(HeaderPaddingProperty, value);
    }

    /// <summary>
    /// Register <see cref="IsOpenProperty"/>
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
        nameof(IsOpen), typeof(bool), typeof(FlyoutControl), new PropertyMetadata(default(bool), OnIsOpenChanged));

    /// <summary>
    /// Describes whether the flyout is visible or not.
    /// </summary>
    public bool IsOpen
    {
      get => (bool)GetValue(IsOpenProperty);
      set => SetValue(IsOpenProperty, value);
    }

    /// <summary>
    /// Closes the flyout from code, as its close button does.
    /// </summary>
    public void Close() => IsOpen = false;

    /// <summary>
    /// Providers access to assigned flyout
    /// </summary>
    public static readonly DependencyProperty AttachedFlyoutProperty = DependencyProperty.RegisterAttached(
      "AttachedFlyout", typeof(FlyoutControl), typeof(FlyoutControl), new FrameworkPropertyMetadata(null, OnAttachedFlyoutChanged)
    );
   
    /// <summary>
    /// A flyout set here wins over the name lookup, and the element itself becomes both the anchor
    /// and the placement target.
    /// </summary>
    public static void SetAttachedFlyout(UIElement element, FlyoutControl value)
    {
      element.SetValue(AttachedFlyoutProperty, value);
    }
    public static FlyoutControl GetAttachedFlyout(UIElement element)
    {
      return (FlyoutControl)element.GetValue(AttachedFlyoutProperty);
    }
    /// <summary>
    /// Provides access to assigned flyout name
    /// </summary>
    public static readonly DependencyProperty AttachedFlyoutNameProperty = DependencyProperty.RegisterAttached(
      "AttachedFlyoutName", typeof(string), typeof(FlyoutControl), new FrameworkPropertyMetadata(null, OnAttachedFlyoutChanged)
    );

    /// <summary>
    /// Only read when no direct AttachedFlyout is set. It is matched against Name in the
    /// AttachedFlyouts list of the element given by AttachedFlyoutOwner, so both must be set.
    /// </summary>
    public static void SetAttachedFlyoutName(UIElement element, string value)
    {
      element.SetValue(AttachedFlyoutNameProperty, value);
    }

    public static string GetAttachedFlyoutName(UIElement element)
    {
      return (string)element.GetValue(AttachedFlyoutNameProperty);
    }

    /// <summary>
    /// Register <see cref="AttachedFlyoutOwnerProperty"/>
    /// </summary>
    public static readonly DependencyProperty AttachedFlyoutOwnerProperty = DependencyProperty.RegisterAttached(
        "AttachedFlyoutOwner", typeof(FrameworkElement), typeof(FlyoutControl), new FrameworkPropertyMetadata(null, OnAttachedFlyoutChanged)
    );

    /// <summary>
    /// The owner, not the clicked element, becomes the anchor the panel watches, so the flyout
    /// closes when the owner unloads or hides.
    /// </summary>
    public static void SetAttachedFlyoutOwner(UIElement element, FrameworkElement value)
    {
      element.SetValue(AttachedFlyoutOwnerProperty, value);
    }

    public static FrameworkElement GetAttachedFlyoutOwner(UIElement element)
    {
      return (FrameworkElement)element.GetValue(AttachedFlyoutOwnerProperty);
    }

    /// <summary>
    /// Register <see cref="AttachedFlyoutsProperty"/>
    /// </summary>
    public static readonly DependencyProperty AttachedFlyoutsProperty = DependencyProperty.RegisterAttached(
        "AttachedFlyouts", typeof(IList), typeof(FlyoutControl), new FrameworkPropertyMetadata(null)
    );

    /// <summary>
    /// This list has no change callback, so setting it hooks no input; it is only searched when a
    /// trigger that names this element as owner is activated.
    /// </summary>
    public static void SetAttachedFlyouts(UIElement element, IList value)
    {
      element.SetValue(AttachedFlyoutsProperty, value);
    }

    public static IList GetAttachedFlyouts(UIElement element)
    {
      return (IList)element.GetValue(AttachedFlyoutsProperty);
    }

    static FlyoutControl()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyoutControl), new FrameworkPropertyMetadata(typeof(FlyoutControl)));
    }

    public FlyoutControl()
    {
      // Taking focus once loaded puts keyboard input inside the flyout, so Escape reaches
      // OnKeyDown without a click first.
      Loaded += OnLoaded;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // A template without a Button named PART_CloseButton is allowed; the flyout then closes only
      // through Escape, IsOpen or the panel.
      if (Template.FindName("PART_CloseButton", this) is Button closeButton)
      {
        closeButton.Click += CloseButtonOnClick;
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Escape only requests closing through CloseClicked and marks the key handled; the base
      // handler still runs.
      if (e.Key == Key.Escape)
      {
        CloseClicked?.Invoke(this, EventArgs.Empty);
        e.Handled = true;
      }
      base.OnKeyDown(e);
    }

    private void CloseButtonOnClick(object sender, RoutedEventArgs e)
    {
      CloseClicked?.Invoke(this, EventArgs.Empty);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      Focus();
    }

    /// <summary>
    /// All three trigger properties share this callback. A Button reacts to Click, any other
    /// FrameworkElement to preview mouse and key input, and a target that is not a FrameworkElement
    /// gets nothing.
    /// </summary>
    private static void OnAttachedFlyoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is FrameworkElement element)
      {
        if (element is Button button)
        {
          // Removing before adding keeps one handler per element when the value is replaced; a
          // null value just leaves it removed.
          button.Click -= OnButtonClicked;
          if (e.NewValue != null)
          {
            button.Click += OnButtonClicked;
          }
        }
        else
        {
          element.PreviewMouseDown -= OnPreviewMouseDown;
          element.PreviewKeyDown -= OnPreviewKeyDown;

          if (e.NewValue != null)
          {
            element.PreviewMouseDown += OnPreviewMouseDown;
            element.PreviewKeyDown += OnPreviewKeyDown;
          }
        }
      }
    }

    private static void OnButtonClicked(object sender, RoutedEventArgs e)
    {
      OpenFlyout(sender as FrameworkElement);
    }

    private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Enter)
      {
        OpenFlyout(sender as FrameworkElement);
      }
    }

    /// <summary>
    /// Any mouse button counts, and the tunnelling preview event fires before the element's own
    /// bubbling handlers.
    /// </summary>
    private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      OpenFlyout(sender as FrameworkElement);
    }

    private static void OpenFlyout(FrameworkElement attachedElement)
    {
      if (attachedElement != null)
      {
        // The direct flyout is tried first; the owner lookup runs only when none is set.
        if (!OpenAttachedFlyout(attachedElement))
        {
          OpenAttachedFlyoutWithOwner(attachedElement);
        }
      }
    }

    private static bool OpenAttachedFlyout(FrameworkElement attachedElement)
    {
      var flyout = GetAttachedFlyout(attachedElement);
      if (flyout != null)
      {
        // Returns true whenever a direct flyout exists, even when no panel has been created, so
        // the name lookup is then skipped.
        FlyoutPanel.Default?.Open(attachedElement, attachedElement, flyout);
        return true;
      }
      
      return false;
    }

    private static void OpenAttachedFlyoutWithOwner(FrameworkElement sender)
    {
      var placementTarget = GetPlacementTarget(sender);
      var flyoutName = GetAttachedFlyoutName(sender);
      var owner = GetAttachedFlyoutOwner(sender);
      var attachedFlyouts = owner != null ? GetAttachedFlyouts(owner) : null;
      // Nothing opens unless the owner, its list and the name are all present.
      if (attachedFlyouts != null && flyoutName != null)
      {
        // The first FlyoutControl with a matching Name wins; later duplicates are ignored.
        var flyout = attachedFlyouts.OfType<FlyoutControl>()
            .FirstOrDefault(x => x.Name == flyoutName);

        if (flyout != null)
        {
          FlyoutPanel.Default?.Open(owner, placementTarget, flyout);
        }
      }
    }

    private static FrameworkElement GetPlacementTarget(FrameworkElement sender)
    {
      if (sender is not MenuItem item)
      {
        return sender;
      }

      // A menu item places the flyout against its top-level Menu, falling back to the item itself
      // when no Menu is found.
      return FindMenu(item) ?? sender;

    }

    /// <summary>
    /// Walks logical parents through nested MenuItems; any other parent, including none, gives
    /// null. Example: for Menu &gt; File &gt; Export, Export returns the Menu.
    /// </summary>
    public static Menu FindMenu(MenuItem item) =>
        item.Parent switch
        {
          Menu menu => menu,
          MenuItem menuItem => FindMenu(menuItem),
          _ => null
        };

    private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Only a change to false acts here; opening goes through FlyoutPanel.Open, which sets IsOpen
      // to true itself.
      if ((bool)e.NewValue == false)
      {
        FlyoutPanel.Default?.Close();
      }
    }
  }
}
