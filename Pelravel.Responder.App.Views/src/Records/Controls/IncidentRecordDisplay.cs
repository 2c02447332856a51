/*
 * A lookless WPF control that exposes an incident record view model, a collection of overflow
 * actions, an edit flag and a display mode as dependency properties, so a theme template can bind
 * to all four. The static constructor points the default style key at this control's own type, so
 * WPF looks up a style keyed by this type in the theme resources instead of reusing the base
 * Control style. CanEdit starts as true and DisplayType as Standard until a value is set or bound.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Records.IncidentRecord;

namespace Pelravel.Responder.App.Views.Records.Controls
{
    public class IncidentRecordDisplay : Control
    {
        public static readonly DependencyProperty IncidentRecordProperty
            = DependencyProperty.Register(nameof(IncidentRecord),
                                          typeof(IncidentRecordViewModel),
                                          typeof(IncidentRecordDisplay));

        /// <summary>
        /// Typed as the non-generic IEnumerable, so any collection can be bound here. No metadata
        /// is given, so the value is null until set.
        /// </summary>
        public static readonly DependencyProperty OverflowActionsProperty
            = DependencyProperty.Register(nameof(OverflowActions),
                                          typeof(IEnumerable),
                                          typeof(IncidentRecordDisplay));

        /// <summary>
        /// Defaults to true, so the record counts as editable unless a binding or setter turns it
        /// off.
        /// </summary>
        public static readonly DependencyProperty CanEditProperty
            = DependencyProperty.Register(nameof(CanEdit),
                                          typeof(bool),
                                          typeof(IncidentRecordDisplay), 
                                          new PropertyMetadata(true));

        /// <summary>
        /// Defaults to Standard when nothing is bound.
        /// </summary>
        public static readonly DependencyProperty DisplayTypeProperty
            = DependencyProperty.Register(nameof(DisplayType),
                                          typeof(IncidentRecordViewModel.DisplayType),
                                          typeof(IncidentRecordDisplay),
                                          new PropertyMetadata(IncidentRecordViewModel.DisplayType.Standard));

        public IncidentRecordViewModel IncidentRecord
        {
            get => (IncidentRecordViewModel)GetValue(IncidentRecordProperty);
            set => SetValue(IncidentRecordProperty, value);
        }

        public IEnumerable OverflowActions
        {
            get => (IEnumerable)GetValue(OverflowActionsProperty);
            set => SetValue(OverflowActionsProperty, value);
        }

        public bool CanEdit
        {
            get => (bool)GetValue(CanEditProperty);
            set => SetValue(CanEditProperty, value);
        }

        public IncidentRecordViewModel.DisplayType DisplayType
        {
            get => (IncidentRecordViewModel.DisplayType)GetValue(DisplayTypeProperty);
            set => SetValue(DisplayTypeProperty, value);
        }

        /// <summary>
        /// Without this override the control would keep the base type's default style key and never
        /// pick up its own themed template.
        /// </summary>
        static IncidentRecordDisplay()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IncidentRecordDisplay),
                                                     new FrameworkPropertyMetadata(typeof(IncidentRecordDisplay)));
        }
    }
}
