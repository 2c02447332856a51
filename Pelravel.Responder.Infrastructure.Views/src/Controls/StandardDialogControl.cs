/*
 * A dialog control that extends DialogControl with back and close commands, header and footer
 * visibility, footer and subtitle content with templates, a corner radius and a collection of
 * header buttons, all held in dependency properties so they can be set from XAML, styles or
 * bindings. The static constructor registers every property with its default and points the
 * default style key at this type. The instance constructor then gives each dialog its own empty
 * HeaderButtons collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class StandardDialogControl : DialogControl
    {
        /// <summary>
        /// All identifiers are assigned in the static constructor; the wrappers below must stay
        /// plain GetValue and SetValue calls, because XAML and bindings set values through the
        /// identifiers and bypass the CLR setters.
        /// </summary>
        public static readonly DependencyProperty BackCommandProperty;
        public static readonly DependencyProperty BackVisibleProperty;
        public static readonly DependencyProperty CloseCommandProperty;
        public static readonly DependencyProperty CloseVisibleProperty;
        public static readonly DependencyProperty FooterProperty;
        public static readonly DependencyProperty FooterTemplateProperty;
        public static readonly DependencyProperty FooterPaddingProperty;
        public static readonly DependencyProperty FooterVisibleProperty;
        public static readonly DependencyProperty HeaderVisibleProperty;
        public static readonly DependencyProperty SubTitleProperty;
        public static readonly DependencyProperty SubTitleTemplateProperty;
        public static readonly DependencyProperty CornerRadiusProperty;
        public static readonly DependencyProperty HeaderButtonsProperty; 
        
        /// <summary>
        /// Null by default, like CloseCommand; no command is attached by the control itself.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                return (ICommand)GetValue(BackCommandProperty);
            }
            set
            {
                SetValue(BackCommandProperty, value);
            }
        }

        /// <summary>
        /// Typed as Visibility rather than bool; the default Hidden keeps an element's layout
        /// space, unlike Collapsed.
        /// </summary>
        public Visibility BackVisible
        {
            get
            {
                return (Visibility)GetValue(BackVisibleProperty);
            }
            set
            {
                SetValue(BackVisibleProperty, value);
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return (ICommand)GetValue(CloseCommandProperty);
            }
            set
            {
                SetValue(CloseCommandProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Visible, the opposite of BackVisible.
        /// </summary>
        public Visibility CloseVisible
        {
            get
            {
                return (Visibility)GetValue(CloseVisibleProperty);
            }
            set
            {
                SetValue(CloseVisibleProperty, value);
            }
        }

        /// <summary>
        /// Accepts any object and defaults to null, as do FooterTemplate, SubTitle and
        /// SubTitleTemplate.
        /// </summary>
        public object Footer
        {
            get
            {
                return GetValue(FooterProperty);
            }
            set
            {
                SetValue(FooterProperty, value);
            }
        }

        public DataTemplate FooterTemplate
        {
            get
            {
                return (DataTemplate)GetValue(FooterTemplateProperty);
            }
            set
            {
                SetValue(FooterTemplateProperty, value);
            }
        }

        /// <summary>
        /// Defaults to zero on all four sides.
        /// </summary>
        public Thickness FooterPadding
        {
            get
            {
                return (Thickness)GetValue(FooterPaddingProperty);
            }
            set
            {
                SetValue(FooterPaddingProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Hidden, while HeaderVisible defaults to Visible.
        /// </summary>
        public Visibility FooterVisible
        {
            get
            {
                return (Visibility)GetValue(FooterVisibleProperty);
            }
            set
            {
                SetValue(FooterVisibleProperty, value);
            }
        }

        public Visibility HeaderVisible
        {
            get
            {
                return (Visibility)GetValue(HeaderVisibleProperty);
            }
            set
            {
                SetValue(HeaderVisibleProperty, value);
            }
        }

        public object SubTitle
        {
            get
            {
                return GetValue(SubTitleProperty);
            }
            set
            {
                SetValue(SubTitleProperty, value);
            }
        }

        public DataTemplate SubTitleTemplate
        {
            get
            {
                return (DataTemplate)GetValue(SubTitleTemplateProperty);
            }
            set
            {
                SetValue(SubTitleTemplateProperty, value);
            }
        }

        /// <summary>
        /// Defaults to a uniform radius of 4 on every corner.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        /// <summary>
        /// The registered default is null and a collection is created per instance in the
        /// constructor; a collection placed in the metadata default would be one object shared by
        /// every dialog.
        /// </summary>
        public ObservableCollection<Button> HeaderButtons
        {
            get
            {
                return (ObservableCollection<Button>)GetValue(HeaderButtonsProperty);
            }
            set
            {
                SetValue(HeaderButtonsProperty, value);
            }
        }

        public StandardDialogControl()
        {
            // The static registration has already run when this executes. Because this is a local
            // value, a style setter for HeaderButtons will not replace it, as local values take
            // precedence over style values.
            HeaderButtons = new();
        }

        static StandardDialogControl()
        {
            BackCommandProperty = DependencyProperty.Register(nameof(BackCommand), typeof(ICommand), typeof(StandardDialogControl), new PropertyMetadata(null));
            BackVisibleProperty = DependencyProperty.Register(nameof(BackVisible), typeof(Visibility), typeof(StandardDialogControl), new PropertyMetadata(Visibility.Hidden));
            CloseCommandProperty = DependencyProperty.Register(nameof(CloseCommand), typeof(ICommand), typeof(StandardDialogControl), new PropertyMetadata(null));
            CloseVisibleProperty = DependencyProperty.Register(nameof(CloseVisible), typeof(Visibility), typeof(StandardDialogControl), new PropertyMetadata(Visibility.Visible));
            FooterProperty = DependencyProperty.Register(nameof(Footer), typeof(object), typeof(StandardDialogControl), new PropertyMetadata(null));
            FooterTemplateProperty = DependencyProperty.Register(nameof(FooterTemplate), typeof(DataTemplate), typeof(StandardDialogControl), new PropertyMetadata(null));
            // new Thickness() is zero on all four sides.
            FooterPaddingProperty = DependencyProperty.Register(nameof(FooterPadding), typeof(Thickness), typeof(StandardDialogControl), new PropertyMetadata(new Thickness()));
            FooterVisibleProperty = DependencyProperty.Register(nameof(FooterVisible), typeof(Visibility), typeof(StandardDialogControl), new PropertyMetadata(Visibility.Hidden));
            HeaderVisibleProperty = DependencyProperty.Register(nameof(HeaderVisible), typeof(Visibility), typeof(StandardDialogControl), new PropertyMetadata(Visibility.Visible));
            SubTitleProperty = DependencyProperty.Register(nameof(SubTitle), typeof(object), typeof(StandardDialogControl), new PropertyMetadata(null));
            SubTitleTemplateProperty = DependencyProperty.Register(nameof(SubTitleTemplate), typeof(DataTemplate), typeof(StandardDialogControl), new PropertyMetadata(null));
            CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(StandardDialogControl), new PropertyMetadata(new CornerRadius(4.0)));
            // Registered with a null default on purpose; the per-instance collection comes from
            // the instance constructor.
            HeaderButtonsProperty = DependencyProperty.Register(nameof(HeaderButtons), typeof(ObservableCollection<Button>), typeof(StandardDialogControl), new PropertyMetadata(null));


            // Makes the theme style keyed by StandardDialogControl the default style rather than
            // the one inherited from the base type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StandardDialogControl), new FrameworkPropertyMetadata(typeof(StandardDialogControl)));
        }
    }
}
