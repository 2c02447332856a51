/*
 * Base view model for menu entries, holding the label, icon, command, children, and the checked,
 * enabled and alert states. Each of these raises property change through
 * ViewModelBase.SetProperty. Checked and alert changes also raise their own events, but only when
 * the value really changes, and SetIsCheckedWithoutRaise updates the checked state without
 * IsCheckedChanged. Changing IsEnabled also makes the command re-query CanExecute, so bound
 * controls refresh. Derived items override virtual members such as Label, Index, ShortcutLabel,
 * IsVisible and Destroy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public class MenuItemViewModel : LoggingBaseViewModel, IDestructible
    {
        /// <summary>
        /// Carries the new checked value.
        /// </summary>
        public event EventHandler<bool> IsCheckedChanged;
        public event EventHandler AlertChanged;

        private object _label;
        private ActionCommand _command;
        private string _icon;
        private List<MenuItemViewModel> _children;
        private bool _isChecked;
        private bool _isCheckable;
        private bool _isEnabled;
        private bool _hasAlert;

        public MenuItemViewModel(ILogger logger, object label, ActionCommand command = null, string icon = null,
            int index = 0,
            string shortcutLabel = null,
            bool isCheckable = false,
            bool isChecked = false,
            bool isEnabled = true) : base(logger)
        {
            _label = label;
            _icon = icon;
            // Checked and enabled state are written to the fields, so neither IsCheckedChanged nor
            // a command refresh fires during construction.
            _isChecked = isChecked;
            _isEnabled = isEnabled;
            // Command is assigned through its property, so PropertyChanged is raised for it.
            Command = command;
            IsCheckable = isCheckable;
            Index = index;
            ShortcutLabel = shortcutLabel;
        }

        public virtual object Label
        {
            get => _label;
            set => this.SetProperty(ref _label, value);
        }

        public ActionCommand Command
        {
            get => _command;
            set => this.SetProperty(ref _command, value);
        }

        public string Icon
        {
            get => _icon;
            set => this.SetProperty(ref _icon, value);
        }

        public bool IsCheckable
        {
            get => _isCheckable;
            set => this.SetProperty(ref _isCheckable, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // OnIsCheckedChanged runs only when SetProperty reports a real change; assigning
                // the same value raises nothing.
                if (this.SetProperty(ref _isChecked, value))
                {
                    OnIsCheckedChanged();
                }
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            // When the value changes, this also raises CanExecuteChanged on the current command.
            set => this.SetPropertyAndRaiseCommandChange(ref _isEnabled, value);
        }

        public List<MenuItemViewModel> Children
        {
            get => _children;
            set => this.SetProperty(ref _children, value);
        }

        public virtual int Index {get;}

        public virtual string ShortcutLabel { get; }

        public virtual string Tooltip
        {
            get
            {
                // When the shortcut label is null, empty or whitespace, the tooltip is just the
                // label's text, and a null label gives an empty string.
                if (string.IsNullOrWhiteSpace(ShortcutLabel))
                {
                    return $"{Label}";
                }
                
                // Otherwise the label and shortcut are combined through the
                // Infrastructure_BracketSubText resource format, with the label as argument 0 and
                // the shortcut as argument 1.
                return string.Format(Properties.Resources.Infrastructure_BracketSubText, Label, ShortcutLabel);
            }
        }

        public virtual bool IsVisible => true;

        public virtual bool IsSeparator => false;

        public bool HasAlert
        {
            get => _hasAlert;
            // Only derived classes can set the alert state.
            protected set
            {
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
            IsCheckedChanged?.Invoke(this, _isChecked);
        }

        public void SetIsCheckedWithoutRaise(bool value)
        {
            // Still raises PropertyChanged for IsChecked so bindings update, but skips
            // OnIsCheckedChanged and its event.
            SetProperty(ref _isChecked, value, nameof(IsChecked));
        }

        /// <summary>
        /// Returns true only when the value changed, after raising both the property change and the
        /// command's CanExecuteChanged.
        /// </summary>
        protected bool SetPropertyAndRaiseCommandChange<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (SetProperty(ref storage, value, propertyName))
            {
                RaiseCommandChange();
                return true;
            }

            return false;
        }

        protected virtual void RaiseCommandChange()
        {
            // Does nothing when no command is set.
            this.Command?.RaiseCanExecuteChanged();
        }

        public virtual void Destroy()
        {
        }
    }
}
