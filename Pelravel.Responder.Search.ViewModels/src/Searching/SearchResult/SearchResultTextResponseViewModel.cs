/*
 * Turns a search response into per-line view models carrying their highlights, then runs an
 * in-text find over those lines and steps through each match. Initialize must run first: it fills
 * RawResponse, which every new find scans. Setting SearchText chooses one of three paths: clear
 * the search, rescan only the lines that already matched, or rescan every line. Each path rebuilds
 * the matching-line list and the total count, which MoveNext and MovePrevious then walk using
 * _selectedLineIndex and SelectedResultNumber. Every search or move ends by raising ResultCount
 * and both commands' CanExecute again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResult
{
    public class SearchResultTextResponseViewModel : ViewModelBase, IParameterizedViewModel<ISearchResponse>
    {
        //Dependencies
        private readonly IClipboardManager _clipboardManager;
        private readonly IUiContext _uiContext;
        private readonly ILogger<SearchResultTextResponseViewModel> _logger;

        //Privates
        private List<SearchResultTextResponseLineViewModel> _searchResultLines;
        private IReadOnlyCollection<SearchResultTextResponseLineViewModel> _rawResponse;
        private string _searchText;
        /// <summary>
        /// Position of SelectedLine within the matching-line list, not within RawResponse; moves
        /// step it by one and ChangeSelectedLine indexes the list with it.
        /// </summary>
        private int _selectedLineIndex;
        private int? _selectedResultNumber;
        private SearchResultTextResponseLineViewModel _selectedLine;
        /// <summary>
        /// Total matches across all matching lines. It is null while no search text is set, which
        /// makes CanExecuteMove false because a lifted comparison of null with 0 is false.
        /// </summary>
        private int? _resultCount;
        private ActionCommand _moveNextCommand;
        private ActionCommand _movePreviousCommand;
        private IReadOnlyList<SearchResponseHighlightViewModel> _highlights;
        private string _group;

        public SearchResultTextResponseViewModel(ILogger<SearchResultTextResponseViewModel> logger, IClipboardManager clipboardManager, IUiContext uiContext)
        {
            _clipboardManager = clipboardManager;
            _uiContext = uiContext;
            _logger = logger;
        }

        public void Initialize(ISearchResponse searchResponse)
        {
            Highlights = _uiContext.CreateHighlightViewModels(searchResponse, this);
            // Groups highlight positions by line index, so a highlight with positions on two lines
            // adds one HighlightViewModel to each of those lines' lists.
            var lineToHighlightDictionary = new Dictionary<int, IList<HighlightViewModel>>();
            Highlights?.ToNonNull().ForEach(x => x.Highlight.Positions.ForEach(y =>
            {
                var highlight = new HighlightViewModel
                {
                    Level = (HighlightLevel?) x.Highlight.Level,
                    Line = y.Index,
                    StartIndex = y.Character,
                    Text = x.Highlight.Text
                };
                if (lineToHighlightDictionary.TryGetValue(y.Index, out var list))
                {
                    list.Add(highlight);
                }
                else
                {
                    var newList = new List<HighlightViewModel>() {highlight};
                    lineToHighlightDictionary.Add(y.Index, newList);
                }
            }));
            RawResponse = searchResponse.RawResponse.Select((t, i) =>
            {
                // A line with no highlight gets a null list, since TryGetValue leaves the out
                // value at its default when the key is missing.
                lineToHighlightDictionary.TryGetValue(i, out IList<HighlightViewModel> list);
                return new SearchResultTextResponseLineViewModel(t, list, _clipboardManager);
            }).ToList();
        }

        public bool HasResponse => RawResponse != null && RawResponse.Count != 0;

        public IReadOnlyCollection<SearchResultTextResponseLineViewModel> RawResponse
        {
            get => _rawResponse;
            private set => SetProperty(ref _rawResponse, value);
        }

        public IReadOnlyList<SearchResponseHighlightViewModel> Highlights
        {
            get => _highlights;
            private set => SetProperty(ref _highlights, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                var oldValue = _searchText;
                // OnSearchTextChanged runs only when SetProperty reports a change, so assigning
                // the same text again does not rescan.
                if (SetProperty(ref _searchText, value))
                {
                    OnSearchTextChanged(_searchText, oldValue);
                }
            }
        }
        public int? SelectedResultNumber
        {
            get => _selectedResultNumber;
            private set => SetProperty(ref _selectedResultNumber, value);
        }
        public SearchResultTextResponseLineViewModel SelectedLine
        {
            get => _selectedLine;
            private set => SetProperty(ref _selectedLine, value);
        }

        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }

        /// <summary>
        /// Reads the backing field and raises no notification of its own; RefreshSearchView raises
        /// the change after each search or move.
        /// </summary>
        public int? ResultCount => _resultCount;

        public ICommand MoveNextCommand => _moveNextCommand ??= new ActionCommand(MoveNext, CanExecuteMove);
        public ICommand MovePreviousCommand => _movePreviousCommand ??= new ActionCommand(MovePrevious, CanExecuteMove);

        //Privates

        private void OnSearchTextChanged(string newValue, string oldValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                ClearSearch();
            } else if (!string.IsNullOrEmpty(oldValue) && newValue.Contains(oldValue))
            {
                // A line containing the longer text also contains the old text, so only lines that
                // already matched can match now. Typing "ab" then "abc" rescans just the lines
                // that matched "ab".
                UpdateSearch();
            }
            else
            {
                RunNewSearch();
            }

            RefreshSearchView();
        }

        private void UpdateSearch()
        {
            _resultCount = 0;
            // Iterates over a copy because UpdateSearchOnLine removes non-matching lines from the
            // list, and changing a List<T> during its own enumeration throws.
            _searchResultLines.ToList().ForEach(UpdateSearchOnLine);
            TrySelectFirstResult();
        }

        private void UpdateSearchOnLine(SearchResultTextResponseLineViewModel line)
        {
            var count = line.Search(_searchText);
            if (count == 0)
            {
                // Removing the line keeps the list holding only lines with at least one match,
                // which the First and Last checks in the move methods rely on.
                _searchResultLines.Remove(line);
                return;
            }
            _resultCount += count;
        }

        private void RunNewSearch()
        {
            _searchResultLines = new List<SearchResultTextResponseLineViewModel>();
            _resultCount = 0;
            // Scans every raw line, not just earlier matches, since the new text may match lines
            // the old text did not.
            _rawResponse.ForEach(RunNewSearchOnLine);
            TrySelectFirstResult();
        }

        private void RunNewSearchOnLine(SearchResultTextResponseLineViewModel line)
        {
            var count = line.Search(_searchText);
            if (count > 0)
            {
                _searchResultLines.Add(line);
                _resultCount += count;
            }
        }

        private void ClearSearch()
        {
            // Deselects the old line before its reference is dropped, because nothing refers back
            // to it afterwards.
            SelectedLine?.Deselect();
            SelectedLine = null;
            _searchResultLines = null;
            _resultCount = null;
            SelectedResultNumber = null;
        }

        private void RefreshSearchView()
        {
            // ResultCount has no setter, so its change is raised here by hand. The commands then
            // query CanExecuteMove again and disable when the count is zero or null.
            RaisePropertyChanged(nameof(ResultCount));
            _moveNextCommand?.RaiseCanExecuteChanged();
            _movePreviousCommand?.RaiseCanExecuteChanged();
        }

        private bool CanExecuteMove()
        {
            return _resultCount > 0;
        }
        private void MoveNext()
        {
            if (SelectedLine.MoveNext())
            {
                SelectedResultNumber = SelectedResultNumber + 1;
            }
            else if(SelectedLine != _searchResultLines.Last())
            {
                ChangeSelectedLine(_selectedLineIndex + 1);
                // Called on the newly selected line to land on its first match, the same step
                // TrySelectFirstResult uses.
                SelectedLine.MoveNext();
                SelectedResultNumber = SelectedResultNumber + 1;
            }
            else
            {
                TrySelectFirstResult();
            }

            UpdateSelectedLine();
        }

        private void MovePrevious()
        {
            if (SelectedLine.MovePrevious())
            {
                SelectedResultNumber = SelectedResultNumber - 1;
            }
            else if (SelectedLine != _searchResultLines.First())
            {
                ChangeSelectedLine(_selectedLineIndex - 1);
                SelectedLine.MovePrevious();
                SelectedResultNumber = SelectedResultNumber - 1;
            }
            else
            {
                // Wraps from the first match to the last matching line, and SelectedResultNumber
                // becomes the total, for example 3 of 3.
                ChangeSelectedLine(_searchResultLines.Count - 1);
                SelectedLine.MovePrevious();
                SelectedResultNumber = ResultCount;
            }

            UpdateSelectedLine();
        }

        private void UpdateSelectedLine()
        {
            RefreshSearchView();
        }

        private void TrySelectFirstResult()
        {
            // A null or zero count falls through, leaving no selected result number.
            if (_resultCount > 0)
            {
                ChangeSelectedLine(0);
                SelectedLine.MoveNext();
                SelectedResultNumber = 1;
            }
            else
            {
                SelectedResultNumber = null;
            }
        }

        private void ChangeSelectedLine(int resultLineIndex)
        {
            _selectedLineIndex = resultLineIndex;
            // resultLineIndex must lie within the matching-line list. Callers pass 0 only when
            // matches exist, the last index, or a neighbour of the current index after a First or
            // Last check.
            SelectedLine = _searchResultLines[_selectedLineIndex];
        }
    }
}
