/*
 * Scrolls a ScrollViewer so that a section of the detail content comes into view, with sections
 * recognised by their SectionedMasterDetailsControl document section id. Initialise must supply
 * the presenter and viewer first. If the section is not yet in the visual tree, the scroller steps
 * one viewport at a time in the requested direction with animated scrolls, looking again after
 * each step, until it finds the section or reaches the scroll extent. Once found, the section is
 * aligned over several animated passes, optionally gets focus, and StopScrollingIntoView raises
 * ScrollStopped. A generation counter and the current section id let newer requests or Reset
 * cancel pending callbacks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class SectionedDetailScroller
    {
        #region Fields

        ContentPresenter _detailContent;
        ScrollViewer _scrollViewer;
        /// <summary>
        /// Set to true once a non-null ScrollViewer is supplied. ScrollToSection does nothing until
        /// then.
        /// </summary>
        bool _isInitialized;
        /// <summary>
        /// The most recently requested or selected section. The search loop compares against it to
        /// notice that a different section is now wanted.
        /// </summary>
        string _sectionId;
        bool _isScrollingIntoView;
        /// <summary>
        /// Incremented by every scroll request and by Reset. ScrollSectionIntoView callbacks
        /// capture it and stop when it has changed.
        /// </summary>
        int _scrollGeneration;

        #endregion

        #region Events

        /// <summary>
        /// Raised each time StopScrollingIntoView runs: after a section has been aligned, when a
        /// search reaches the scroll extent, and on Reset.
        /// </summary>
        public event EventHandler ScrollStopped;

        #endregion

        #region Public methods

        public void Initialise(ContentPresenter detailContent, ScrollViewer scrollViewer)
        {
            _detailContent = detailContent;
            _scrollViewer = scrollViewer;
            _isInitialized = scrollViewer != null;
        }

        public string SectionId => _sectionId;

        /// <summary>
        /// Gets whether the details pane is currently being scrolled into view,
        /// perhaps asynchronously by updating its content before.
        /// </summary>
        public bool IsScrollingIntoView => _isScrollingIntoView;

        public void UpdateSelectedSection(string sectionId)
        {
            // Records the section without scrolling. A running search for another id sees the
            // change in its next callback and does not continue.
            _sectionId = sectionId;
        }

        public void Reset()
        {
            // Bumping the generation makes pending alignment callbacks return, and clearing the id
            // ends any search loop.
            _scrollGeneration++;
            StopScrollingIntoView();
            _sectionId = null;
            _scrollViewer?.ScrollToTop();
        }

        public void ScrollToSection(string sectionId, ScrollToSectionOptions scrollOptions)
        {
            if (!_isInitialized)
            {
                return;
            }

            _isScrollingIntoView = true;
            _scrollGeneration++;
            _sectionId = sectionId;
            // Only sections already loaded in the visual tree are found here. Otherwise a search
            // starts by scrolling in the given direction.
            var documentSection = FindLoadedDocumentSection(sectionId);

            if (documentSection != null)
            {
                ScrollSectionIntoView(documentSection, scrollOptions);
                return;
            }

            FindAndScrollSectionInView(sectionId, scrollOptions);
        }

        #endregion

        #region Scroll functionality

        /// <summary>
        /// Finds and scrolls to the section either down of up to the bounds of the scroller, as required,
        /// until the section is loaded and then ScrollToSection(id) is called.
        /// </summary>
        void FindAndScrollSectionInView(string sectionId, ScrollToSectionOptions scrollOptions)
        {
            // Example: with a 500 viewport at offset 1200 scrolling down, the target is 1700,
            // clamped to ScrollableHeight.
            var deltaY = CalculateScrollMoveAmount(scrollOptions.Direction);
            var offset = CoerceOffset(_scrollViewer.VerticalOffset + deltaY);
            _scrollViewer?.AnimateScroll(offset, OnAnimateScrollCompleted);

            void OnAnimateScrollCompleted()
            {
                //if id hasn't changed, continue to try and find element
                if (Equals(sectionId, _sectionId) && _isScrollingIntoView)
                {
                    var documentSection = FindLoadedDocumentSection(sectionId);

                    if (documentSection != null)
                    {
                        ScrollSectionIntoView(documentSection, scrollOptions);
                        return;
                    }

                    // IsAtScrollExtent is true at the top or at the bottom, whichever direction is
                    // being searched.
                    if (IsAtScrollExtent())
                    {
                        //end of scroller, can't find section, stop scrolling into view
                        StopScrollingIntoView();
                        return;
                    }

                    //continue to find and scroll element into view
                    FindAndScrollSectionInView(sectionId, scrollOptions);
                }
            }
        }

        void ScrollSectionIntoView(FrameworkElement element, ScrollToSectionOptions scrollOptions, int retryCount = 5)
        {
            if (element == null)
            {
                return;
            }

            var generation = _scrollGeneration;
            var scrollOffset = _scrollViewer.VerticalOffset;
            var detailBounds = GenerateDetailBounds();
            var sectionBounds = GenerateSectionBounds(element);
            // The section's Y is added to the current offset. This target is used in ScrollToTop
            // mode and for sections at least as tall as the viewport.
            var offset = scrollOffset + sectionBounds.Y;

            if (scrollOptions.ScrollMode == ScrollMode.ScrollIntoView)
            {
                if (sectionBounds.Height < detailBounds.Height)
                {
                    //section height smaller than viewport, scroll element into view if required
                    if (!detailBounds.Contains(sectionBounds))
                    {
                        // A section above the viewport gets its top aligned, and one below gets
                        // its bottom aligned. Example: offset 1000, section Y 700, height 100,
                        // viewport 600 gives 1700 - 600 + 100 = 1200.
                        offset = sectionBounds.Top < detailBounds.Top ? offset : offset - detailBounds.Height + sectionBounds.Height;
                    }
                    else
                    {
                        // A section that is already fully visible keeps the current offset.
                        offset = scrollOffset;
                    }
                }
            }

            _scrollViewer?.AnimateScroll(offset, OnAnimateScrollCompleted);

            void OnAnimateScrollCompleted()
            {
                // A newer request or a Reset has started since this pass, so this callback does
                // nothing.
                if (generation != _scrollGeneration)
                {
                    return;
                }

                // With the default of 5, the section is measured and scrolled five times before
                // focusing and stopping.
                retryCount--;

                // retry ensures content is displayed
                if (retryCount > 0)
                {
                    ScrollSectionIntoView(element, scrollOptions, retryCount);
                    return;
                }

                if (scrollOptions.FocusFirstInput)
                {
                    TryFocusFirstInput(element);
                }

                StopScrollingIntoView();
            }
        }

        //relative to content within _scrollViewer
        public Rect GenerateDetailBounds()
        {
            return _scrollViewer.GetBoundsRelativeToParent(_detailContent, false);
        }

        // relative to content within _scrollViewer
        public Rect GenerateSectionBounds(FrameworkElement section)
        {
            return section.GetBoundsRelativeToParent(_detailContent, true);
        }

        void StopScrollingIntoView()
        {
            _isScrollingIntoView = false;
            ScrollStopped?.Invoke(this, EventArgs.Empty);
        }

        double CoerceOffset(double offset)
        {
            // Clamps to the range 0 to ScrollableHeight, so for example -200 becomes 0.
            return Math.Max(0, Math.Min(offset, MaxScrollViewerOffset()));
        }

        bool IsAtScrollExtent()
        {
            return _scrollViewer.VerticalOffset <= 0 || _scrollViewer.VerticalOffset >= MaxScrollViewerOffset();
        }

        double MaxScrollViewerOffset()
        {
            return _scrollViewer.ScrollableHeight;
        }

        /// <summary>
        /// Offset amount is based on the viewport size, so totals fit within the extent,
        /// with a fixed minimum value.
        /// </summary>
        double CalculateScrollMoveAmount(ScrollDirection scrollDirection)
        {
            var minScroll = 16d;
            // A viewport height of 0 still gives a 16-unit step, so the search keeps advancing.
            var viewportHeight = Math.Max(minScroll, _scrollViewer.ViewportHeight);
            return scrollDirection == ScrollDirection.Down ? viewportHeight : -1 * viewportHeight;
        }

        FrameworkElement FindLoadedDocumentSection(string id)
        {
            return _detailContent
                .FindVisualChildren<FrameworkElement>()
                .FirstOrDefault(x => SectionedMasterDetailsControl.GetDocumentSectionId(x) == id);
        }

        void TryFocusFirstInput(FrameworkElement documentSection)
        {
            // Focus goes to the first focusable element in the section. The loop then steps past
            // buttons until focus is not on a button, leaves the section, or MoveFocus fails.
            documentSection.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            ButtonBase button;

            do
            {
                button = Keyboard.FocusedElement as ButtonBase;
            }
            while (button != null && documentSection.IsAncestorOf(button) && button.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)));
        }

        #endregion
    }
}
