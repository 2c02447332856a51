/*
 * Renders text with highlighted spans and re-renders when any highlight property, its own inline
 * collection, its loaded state or its visibility changes. Every trigger goes through
 * RenderHighlightedText. That method does nothing until the control is both loaded and visible; it
 * then gathers the display runs, drops empty ones and passes the text, the highlight query and the
 * runs to RenderDisplayRuns. Runs come from the inline collection when it has items. Otherwise
 * they come from DisplayText, split by AdditionalHighlights when any exist.
 */
using Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public partial class ResponderTextBlock : System.Windows.Controls.TextBlock
    {
        /// <summary>
        /// All six properties share one change callback, so changing the text, the query, either
        /// style, the selected index or the extra highlights causes a full re-render.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register("DisplayText", typeof(string), typeof(ResponderTextBlock), new PropertyMetadata(null, OnTextHighlightPropertyChanged));

        public static readonly DependencyProperty HighlightTextProperty =
            DependencyProperty.Register("HighlightText", typeof(string), typeof(ResponderTextBlock), new PropertyMetadata(null, OnTextHighlightPropertyChanged));

        /// <summary>
        /// The default style is read once, at registration, so every control that leaves it unset
        /// shares that single instance.
        /// </summary>
        public static readonly DependencyProperty HighlightStyleProperty =
            DependencyProperty.Register("HighlightStyle", typeof(TextHighlightStyle), typeof(ResponderTextBlock), new PropertyMetadata(DefaultTextHighlightStyle, OnTextHighlightPropertyChanged));

        public static readonly DependencyProperty SelectedHighlightStyleProperty =
            DependencyProperty.Register("SelectedHighlightStyle", typeof(TextHighlightStyle), typeof(ResponderTextBlock), new PropertyMetadata(DefaultTextHighlightStyle, OnTextHighlightPropertyChanged));

        public static readonly DependencyProperty SelectedHighlightIndexProperty =
            DependencyProperty.Register("SelectedHighlightIndex", typeof(int?), typeof(ResponderTextBlock), new PropertyMetadata(null, OnTextHighlightPropertyChanged));

        public static readonly DependencyProperty AdditionalHighlightsProperty =
            DependencyProperty.Register("AdditionalHighlights", typeof(IReadOnlyList<TextHighlightDefinition>), typeof(ResponderTextBlock), new PropertyMetadata(null, OnTextHighlightPropertyChanged));

        /// <summary>
        /// Created with this control as its owner. Its StateChanged event triggers a re-render.
        /// </summary>
        private readonly ResponderInlineCollection _displayInlines;

        public ResponderTextBlock()
        {
            _displayInlines = new(this);
            Loaded += OnLoaded;
            IsVisibleChanged += OnIsVisibleChanged;
            _displayInlines.StateChanged += OnInlinesStateChanged;
        }

        /// <summary>
        /// Exposes the same collection instance, so items added through this list raise
        /// StateChanged and re-render the control.
        /// </summary>
        public IList DisplayInlines => _displayInlines;

        public string DisplayText
        {
            get => (string)GetValue(DisplayTextProperty);
            set => SetValue(DisplayTextProperty, value);
        }

        public string HighlightText
        {
            get => (string)GetValue(HighlightTextProperty);
            set => SetValue(HighlightTextProperty, value);
        }

        public TextHighlightStyle HighlightStyle
        {
            get => (TextHighlightStyle)GetValue(HighlightStyleProperty);
            set => SetValue(HighlightStyleProperty, value);
        }

        public TextHighlightStyle SelectedHighlightStyle
        {
            get => (TextHighlightStyle)GetValue(SelectedHighlightStyleProperty);
            set => SetValue(SelectedHighlightStyleProperty, value);
        }

        public int? SelectedHighlightIndex
        {
            get => (int?)GetValue(SelectedHighlightIndexProperty);
            set => SetValue(SelectedHighlightIndexProperty, value);
        }

        public IReadOnlyList<TextHighlightDefinition> AdditionalHighlights
        {
            get => (IReadOnlyList<TextHighlightDefinition>)GetValue(AdditionalHighlightsProperty);
            set => SetValue(AdditionalHighlightsProperty, value);
        }

        /// <summary>
        /// Builds a new style object on every read.
        /// </summary>
        private static TextHighlightStyle DefaultTextHighlightStyle => new TextHighlightStyle { BackgroundToken = "focus-selection" };

        private void OnInlinesStateChanged(object sender, EventArgs e)
        {
            RenderHighlightedText();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            RenderHighlightedText();
        }

        /// <summary>
        /// Fires when the control becomes hidden and when it becomes visible. Only the visible case
        /// renders; it picks up any changes that were skipped while the control was hidden.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RenderHighlightedText();
        }

        private static void OnTextHighlightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so it casts to reach the instance. Any other owner type is
            // ignored.
            if (d is ResponderTextBlock frpTextBlock)
            {
                frpTextBlock.RenderHighlightedText();
            }
        }

        private void RenderHighlightedText()
        {
            // Changes made before loading or while hidden are not lost, because Loaded and
            // IsVisibleChanged both render again.
            if (!IsLoaded || !IsVisible)
            {
                return;
            }

            // Runs with Length 0 are filtered out before rendering.
            var displayInfo = GetDisplayRunInfo().Where(x => !x.Info.IsEmpty).ToList();

            // When the inline collection has items, its own combined text takes precedence over
            // the DisplayText property.
            var displayText = _displayInlines.Count > 0 ? _displayInlines.DisplayText : DisplayText;

            RenderDisplayRuns(displayText, HighlightText, displayInfo);
        }

        private IEnumerable<ResponderRun> GetDisplayRunInfo()
        {
            // Inline items take precedence over DisplayText and AdditionalHighlights.
            if (_displayInlines.Count > 0)
            {
                foreach (var run in _displayInlines)
                {
                    yield return run;
                }
            }
            else if (AdditionalHighlights?.Count > 0 && !string.IsNullOrWhiteSpace(DisplayText))
            {
                // Starts from one run covering the whole text, for example "abc" gives (0,3), and
                // splits it by the extra highlight definitions.
                var split = new ResponderRun { DisplayText = DisplayText, Info = new ResponderRunInfo(0, DisplayText?.Length ?? 0) }.Split(AdditionalHighlights);
                foreach (var run in split)
                {
                    yield return run;
                }
            }
            else if (!string.IsNullOrWhiteSpace(DisplayText))
            {
                // Null or whitespace-only text yields no runs at all, so nothing is rendered.
                yield return new ResponderRun { DisplayText = DisplayText, Info = new ResponderRunInfo(0, DisplayText?.Length ?? 0) };
            }
        }
    }
}
