/*
 * Base view model for menu entries, holding the bindable label, icon, command, check state,
 * enabled flag, alert flag and children. Setters report changes through SetProperty, and some have
 * side effects. IsChecked raises IsCheckedChanged, IsEnabled has the command query CanExecute
 * again, Children also announces HasChildren, and HasAlert raises AlertChanged. Visibility and
 * separator status are virtual read-only values that subclasses and MenuItemCollection build on.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

/// <summary>
/// A view model for menu items
/// </summary>
public class MenuItemViewModel : BaseLoggingViewModel, IDestructible
{
    private object _label;
    private ActionCommandBase _command;
    private string _icon;
    private bool _isChecked;
    private bool _isCheckable;
    private bool _isEnabled;
    private bool _hasAlert;
    private IReadOnlyList<MenuItemViewModel> _children;

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuItemViewModel"/> class.
    /// </summary>
    /// <param name="logger">A logger instance</param>
    /// <param name="uiContext">The UI context service</param>
    /// <param name="label">The label to use with the menu item</param>
    /// <param name="command">A command to execute when the menu item is executed</param>
    /// <param name="icon">The icon to display with the menu item</param>
    /// <param name="index">Displayed in descending order (can be negative).</param>
    /// <param name="shortcutLabel">The short cut label to display in the menu item</param>
    /// <param name="isCheckable">Indicates if the menu item is checkable</param>
    /// <param name="isChecked">Indicates if the menu item is initially checked</param>
    /// <param name="isEnabled">Indicates if the menu item is initially enabled</param>
    public MenuItemViewModel(ILogger<MenuItemViewModel> logger,
                             IUiContext uiContext,
                             object label,
                             ActionCommandBase command = null,
                             string icon = null,
                             int index = 0,
                             string shortcutLabel = null,
                             bool isCheckable = false,
                             bool isChecked = false,
                             bool isEnabled = true)
        : base(logger, uiContext)
    {
        // Label, icon, check and enabled state go straight to their fields, so construction raises
        // no change events, and in particular no IsCheckedChanged for the initial check state.
        _label = label;
        _icon = icon;
        _isChecked = isChecked;
        _isEnabled = isEnabled;
        Command = command;
        IsCheckable = isCheckable;
        // Index and ShortcutLabel are virtual, so subclasses that override them ignore the values
        // stored here.
        Index = index;
        ShortcutLabel = shortcutLabel;
    }

    /// <summary>
    /// Occurs when <see cref="MenuItemViewModel.IsChecked"/> changes.
    /// </summary>
    public event EventHandler<bool> IsCheckedChanged;

    /// <summary>
    /// Occurs when the value of <see cref="MenuItemViewModel.HasAlert"/> changes.
    /// </summary>
    public event EventHandler AlertChanged;

    /// <summary>
    /// Gets or sets the label of the menu item.
    /// </summary>
    public virtual object Label
    {
        get => _label;
        set => SetProperty(ref _label, value);
    }

    /// <summary>
    /// Gets or sets the command to execute when the menu item is executed.
    /// </summary>
    public ActionCommandBase Command
    {
        get => _command;
        // Subclasses assign their command after the base constructor and replace any passed one;
        // RaiseCommandChange always targets the command held at that moment.
        set => SetProperty(ref _command, value);
    }

    /// <summary>
    /// Gets or sets the icon for the menu item.
    /// </summary>
    public string Icon
    {
        get => _icon;
        set => SetProperty(ref _icon, value);
    }

    /// <summary>
    /// gets or sets whether the menu item is checkable.
    /// </summary>
    public bool IsCheckable
    {
        get => _isCheckable;
        set => SetProperty(ref _isCheckable, value);
    }

    /// <summary>
    /// Gets or sets whether the menu item is checked.
    /// </summary>
    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            // IsCheckedChanged follows only a real change, so setting the same value twice
            // notifies once.
            if (SetProperty(ref _isChecked, value))
            {
                OnIsCheckedChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets whether the menu item is enabled.
    /// </summary>
    public bool IsEnabled
    {
        get => _isEnabled;
        // Raising CanExecuteChanged here refreshes bound controls for commands whose check reads
        // IsEnabled.
        set => SetPropertyAndRaiseCommandChange(ref _isEnabled, value);
    }

    /// <summary>
    /// Gets or sets the children of the menu item.
    /// </summary>
    public IReadOnlyList<MenuItemViewModel> Children
    {
        get => _children;
        set
        {
            // HasChildren is computed from Children, so it is announced only when the list
            // reference changes; items changing inside the same list raise nothing here.
            if (SetProperty(ref _children, value))
            {
                RaisePropertyChanged(nameof(HasChildren));
            }
        }
    }

    /// <summary>
    /// Gets whether or not the menu item has children.
    /// </summary>
    public bool HasChildren => Children != null && Children.Count > 0;

    /// <summary>
    /// The item order with descending order. This value can be negative. Obtains menu item order
    /// </summary>
    public virtual int Index { get; }

    /// <summary>
    /// Gets the shortcut label for the menu item.
    /// </summary>
    public virtual string ShortcutLabel { get; }

    /// <summary>
    /// Gets the tool tip for the menu item
    /// </summary>
    public virtual string Tooltip => string.IsNullOrWhiteSpace(ShortcutLabel)
        ? $"{Label}"
        : string.Format(Resources.Infrastructure_BracketSubText, Label, ShortcutLabel);

    /// <summary>
    /// A unique id for the automation layer.
    /// </summary>
    public virtual string AutomationId => $"{Label}";

    /// <summary>
    /// ViewModel determines if this menu item is visible.
    /// </summary>
    public virtual bool IsVisible => true;
    /// <summary>
    /// Defaults to false. MenuItemCollection uses it to decide which children to watch for
    /// visibility changes, while separator placement there relies on the
    /// ISeparatorMenuItemViewModel interface instead.
    /// </summary>
    public virtual bool IsSeparator => false;

    /// <summary>
    /// If there is an alert associated with this menu item
    /// </summary>
    /// <remarks>
    /// This property is <c>protected</c> because subclasses are the sole authority
    /// on the definition of an alert, and whether to raise these events.
    /// In some future scenario (such as a class determining alerts based upon a collection) this property
    /// may become <c>public</c>, or alter to be settable.
    /// This property may also use a more information rich alerting model to support more complex alerting.
    /// </remarks>
    public bool HasAlert
    {
        get => _hasAlert;
        protected set
        {
            // Only an actual change calls OnHasAlertChanged, so subclasses can set HasAlert
            // repeatedly without duplicate AlertChanged events.
            if (SetProperty(ref _hasAlert, value))
            {
                OnHasAlertChanged();
            }
        }
    }

    protected virtual void OnHasAlertChanged()
    {
        AlertChanged?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void OnIsCheckedChanged()
    {
        // Passes the new check state as event data, read from the field after it has been stored.
        IsCheckedChanged?.Invoke(this, _isChecked);
    }

    public void SetIsCheckedWithoutRaise(bool value)
    {
        // Passes the IsChecked name to SetProperty but skips OnIsCheckedChanged, so
        // IsCheckedChanged subscribers are not told about the new value.
        SetProperty(ref _isChecked, value, nameof(IsChecked));
    }

    /// <summary>
    /// Sets the property and raises the command change event.
    /// </summary>
    protected bool SetPropertyAndRaiseCommandChange<T>(ref T storage, T value,
        [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        // Returns whether the value changed, and CanExecuteChanged is raised only in that case, on
        // the command currently assigned.
        if (SetProperty(ref storage, value, propertyName))
        {
            RaiseCommandChange();
            return true;
        }

        return false;
    }

    protected virtual void RaiseCommandChange()
    {
        // A menu item with no command skips this.
        _command?.RaiseCanExecuteChanged();
    }

    /// <inheritdoc />
    public virtual void Destroy()
    {
        // Only a children list that is itself destructible, such as MenuItemCollection, is torn
        // down; the child items are not destroyed one by one here.
        if (Children is IDestructible destructChildren)
        {
            destructChildren.Destroy();
        }
    }
}
