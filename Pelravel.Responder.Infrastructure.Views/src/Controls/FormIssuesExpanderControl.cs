/*
 * Lists form issues in a panel that shows only the first MaxVisibleChildren of them until the user
 * expands it. Each item is wrapped in a FormIssueControl whose Index follows the item's position.
 * RefreshDisplay runs whenever the items, the template, IsExpanded, ForceExpand or
 * MaxVisibleChildren change. It recomputes PromptVisibility and passes a row limit to the
 * FormIssuesExpanderPanel named ExpanderPanel in the template. A left click toggles IsExpanded
 * only while the prompt is visible.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class FormIssuesExpanderControl : ItemsControl
    {
        private FormIssuesExpanderPanel _panel;

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(
                nameof(IsExpanded),
                typeof(bool),
                typeof(FormIssuesExpanderControl),
                new PropertyMetadata(false, OnIsExpandedChanged));

        /// <summary>
        /// ForceExpand shows every item and hides the prompt, whatever IsExpanded holds.
        /// </summary>
        public static readonly DependencyProperty ForceExpandProperty =
            DependencyProperty.Register(nameof(ForceExpand), typeof(bool), typeof(FormIssuesExpanderControl),
                new PropertyMetadata(false, OnForceExpandChanged));

        public static readonly DependencyProperty MaxVisibleChildrenProperty =
            DependencyProperty.Register(
                nameof(MaxVisibleChildren),
                typeof(int),
                typeof(FormIssuesExpanderControl),
                new PropertyMetadata(2, OnMaxVisibleChildrenChanged));

        public static readonly DependencyProperty PromptVisibilityProperty =
            DependencyProperty.Register(
                nameof(PromptVisibility),
                typeof(Visibility),
                typeof(FormIssuesExpanderControl),
                new PropertyMetadata(Visibility.Collapsed));

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public bool ForceExpand
        {
            get => (bool)GetValue(ForceExpandProperty);
            set => SetValue(ForceExpandProperty, value);
        }

        public int MaxVisibleChildren
        {
            get => (int)GetValue(MaxVisibleChildrenProperty);
            set => SetValue(MaxVisibleChildrenProperty, value);
        }

        public Visibility PromptVisibility
        {
            get => (Visibility)GetValue(PromptVisibilityProperty);
            // Only UpdatePromptVisibility sets this value.
            private set => SetValue(PromptVisibilityProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no FormIssuesExpanderPanel by this name, _panel stays null and
            // UpdateVisibleChildren leaves the row limit untouched.
            _panel = Template.FindName("ExpanderPanel", this) as FormIssuesExpanderPanel;

            UpdateIndexes();
            RefreshDisplay();
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            UpdateIndexes();
            RefreshDisplay();
        }

        protected override void OnItemsSourceChanged(
            System.Collections.IEnumerable oldValue,
            System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            UpdateIndexes();
            RefreshDisplay();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Gives a newly prepared container its position in ItemsSource. This happens only when
            // ItemsSource is an IList; otherwise Index keeps whatever UpdateIndexes last set, or
            // -1.
            if (element is FormIssueControl issue && ItemsSource is System.Collections.IList list)
            {
                issue.Index = list.IndexOf(item);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new FormIssueControl();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is FormIssueControl;
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicks expand or collapse only while there are more items than the limit and
            // ForceExpand is off. The event is then marked handled, and the base handler still
            // runs.
            if (PromptVisibility == Visibility.Visible)
            {
                IsExpanded = !IsExpanded;
                e.Handled = true;
            }

            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Items whose container has not been generated yet are skipped, because ContainerFromItem
        /// returns null for them. When ItemsSource is an IList, their Index is set later in
        /// PrepareContainerForItemOverride.
        /// </summary>
        private void UpdateIndexes()
        {
            foreach (object item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is not FormIssueControl container)
                    continue;

                container.Index = ItemContainerGenerator.IndexFromContainer(container);
            }
        }

        private static void OnForceExpandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RefreshDisplay(d);
        }

        private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RefreshDisplay(d);
        }

        private static void OnMaxVisibleChildrenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RefreshDisplay(d);
        }

        private static void RefreshDisplay(DependencyObject d)
        {
            if (d is FormIssuesExpanderControl control)
            {
                control.RefreshDisplay();
            }
        }

        private void RefreshDisplay()
        {
            UpdatePromptVisibility();
            UpdateVisibleChildren();
        }

        private void UpdatePromptVisibility()
        {
            // Example: with ForceExpand off and MaxVisibleChildren 2, five items show the prompt;
            // two items do not, since 2 is not greater than 2.
            PromptVisibility = !ForceExpand && Items.Count > MaxVisibleChildren
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        private void UpdateVisibleChildren()
        {
            if (_panel != null)
            {
                // int.MaxValue lifts the limit so the panel gives room to every child; otherwise
                // only the first MaxVisibleChildren get room. Example: with 5 items, a limit of 2
                // and IsExpanded false, 2 rows show. A click sets IsExpanded, which reruns this
                // method with int.MaxValue.
                _panel.VisibleChildren = ForceExpand || IsExpanded ? int.MaxValue : MaxVisibleChildren;
            }
        }
    }

}
