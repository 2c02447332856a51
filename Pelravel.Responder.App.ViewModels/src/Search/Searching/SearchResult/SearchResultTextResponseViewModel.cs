/*
 * Holds a text search reply as a list of line view models, each given the highlights that fall on
 * that line, and lets the user search inside it and step through the hits. Setting SearchText
 * takes one of three paths: it clears the search, narrows the current hit lines, or searches all
 * lines again. Each path rebuilds the list of hit lines and the hit count, then selects the first
 * hit. MoveNext and MovePrevious move the hit cursor inside the selected line, then across lines
 * in list order, and wrap at both ends while keeping SelectedResultNumber in step. Initialize must
 * run before SearchText is set, because every search reads RawResponse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResult;

public class SearchResultTextResponseViewModel : BaseLoggingViewModel,
    IParameterizedViewModel<ISearchResponse>
{
    private readonly IClipboardManager _clipboardManager;
    /// <summary>
    /// Lines with at least one hit for the current SearchText, in response order. This is null
    /// until a search runs and again after the text is cleared.
    /// </summary>
    private List<SearchResultTextResponseLineViewModel> _searchResultLines;

    private IReadOnlyCollection<SearchResultTextResponseLineViewModel> _rawResponse;
    private string _searchText;
    /// <summary>
    /// Position of SelectedLine within _searchResultLines. ChangeSelectedLine keeps it in step so
    /// that a move can pick the neighbouring hit line.
    /// </summary>
    private int _selectedLineIndex;
    private int? _selectedResultNumber;
    private SearchResultTextResponseLineViewModel _selectedLine;
    /// <summary>
    /// Total hits over all lines. It is null while no search is active, and CanExecuteMove reads
    /// null as no hits.
    /// </summary>
    private int? _resultCount;

    private ActionCommandBase _moveNextCommand;
    private ActionCommandBase _movePreviousCommand;

    private IReadOnlyList<SearchResponseHighlightViewModel> _highlights;

    public SearchResultTextResponseViewModel(ILogger<SearchResultTextResponseViewModel> logger,
        IClipboardManager clipboardManager,
        Infrastructure.ViewModels.Context.IUiContext uiContext) : base(logger, uiContext)
    {
        _clipboardManager = clipboardManager;
    }

    public void Initialize(ISearchResponse searchResponse)
    {
        Highlights = _uiContext.CreateHighlightViewModels(searchResponse, this);
        var lineToHighlightDictionary = new Dictionary<int, IList<HighlightViewModel>>();
        Highlights.ToNonNull().ForEach(x =>
        {
            x.Highlight.Positions.ForEach(y =>
            {
                var viewModel = new HighlightViewModel
                {
                    Level = x.Highlight.Level, Line = y.Index, StartIndex = y.Character, Text = x.Highlight.Text
                };

                if (lineToHighlightDictionary.TryGetValue(y.Index, out var highlights))
                {
                    highlights.Add(viewModel);
                }
                else
                {
                    var highlightList = new List<HighlightViewModel>
                    {
                        viewModel
                    };
                    lineToHighlightDictionary.Add(y.Index, highlightList);
                }
            });
        });
        // Builds one line view model per raw response line. The index i matches the Index used for
        // grouping above, and TryGetValue leaves highlights null for a line with no highlight.
        RawResponse = searchResponse.RawResponse.Select((t, i) =>
        {
            lineToHighlightDictionary.TryGetValue(i, out var highlights);
            return new SearchResultTextResponseLineViewModel(_uiContext.LoggerFactory.CreateLogger<SearchResultTextResponseLineViewModel>(),
                _uiContext, t, highlights,
                _clipboardManager);
        }).ToList();
    }

    public bool HasResponse => RawResponse != null && RawResponse.Count > 0;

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
            // Taken before SetProperty overwrites the field, so the change handler can compare the
            // new text with the old. Nothing runs when the value is unchanged.
            var oldValue = _searchText;
            if (SetProperty(ref _searchText, value)) OnSearchTextChanged(_searchText, oldValue);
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

    private string _group;

    public string Group
    {
        get { return _group; }
        set { SetProperty(ref _group, value); }
    }

    public int? ResultCount => _resultCount;


    public ICommand MoveNextCommand => _moveNextCommand ??= CreateCommand(UserAction.ClickSearchNext, MoveNext, CanExecuteMove);

    public ICommand MovePreviousCommand =>
        _movePreviousCommand ??= CreateCommand(UserAction.ClickSearchPrevious, MovePrevious, CanExecuteMove);

    private void OnSearchTextChanged(string newValue, string oldValue)
    {
        if (string.IsNullOrEmpty(newValue))
        {
            ClearSearch();
        }
        else if (!string.IsNullOrEmpty(oldValue) && newValue.Contains(oldValue))
        {
            // Any text that contains the new query also contains the old one. Only lines that
            // matched before can still match, so the current hit list is narrowed instead of
            // scanning every line.
            UpdateSearch();
        }
        else
        {
            RunNewSearch();
        }

        // Runs on all three paths so that ResultCount and both commands' CanExecute reflect the
        // new state.
        RefreshSearchView();
    }

    private void UpdateSearch()
    {
        _resultCount = 0;
        // Iterates a copy because UpdateSearchOnLine removes lines that no longer match from this
        // same list.
        _searchResultLines.ToList().ForEach(UpdateSearchOnLine);
        TrySelectFirstResult();
    }


    private void UpdateSearchOnLine(SearchResultTextResponseLineViewModel line)
    {
        var matchCount = line.Search(_searchText);
        // A line whose count drops to zero leaves the hit list. This keeps every listed line
        // non-empty for the move logic.
        if (matchCount == 0)
        {
            _searchResultLines.Remove(line);
        }
        else
        {
            _resultCount += matchCount;
        }
    }

    private void RunNewSearch()
    {
        _searchResultLines = new List<SearchResultTextResponseLineViewModel>();
        _resultCount = 0;
        // Scans every line in response order, so the order of _searchResultLines follows the text.
        _rawResponse.ForEach(RunNewSearchOnLine);
        TrySelectFirstResult();
    }

    private void RunNewSearchOnLine(SearchResultTextResponseLineViewModel line)
    {
        var matchCount = line.Search(_searchText);
        if (matchCount > 0)
        {
            _searchResultLines.Add(line);
            _resultCount += matchCount;
        }
    }

    private void ClearSearch()
    {
        SelectedLine?.Deselect();
        SelectedLine = null;
        _searchResultLines = null;
        _resultCount = null;
        SelectedResultNumber = null;
    }

    private void RefreshSearchView()
    {
        RaisePropertyChanged(nameof(ResultCount));
        _moveNextCommand?.RaiseCanExecuteChanged();
        _movePreviousCommand?.RaiseCanExecuteChanged();
    }

    private bool CanExecuteMove()
    {
        // A null count compares as false, so both commands stay disabled while no search is
        // active.
        return _resultCount > 0;
    }


    private void MoveNext()
    {
        // Example with hit lines A (two hits) and B (one hit). From A's first hit, a move stays in
        // A and gives 2. The next move fails in A, steps to B and gives 3. The one after fails in
        // B, the last line, and wraps to 1 through TrySelectFirstResult.
        if (SelectedLine.MoveNext())
        {
            SelectedResultNumber += 1;
        }
        else if (SelectedLine != _searchResultLines.Last())
        {
            ChangeSelectedLine(_selectedLineIndex + 1);
            // Moves the new line's cursor once, the same step TrySelectFirstResult uses to reach
            // hit 1.
            SelectedLine.MoveNext();
            SelectedResultNumber += 1;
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
            SelectedResultNumber -= 1;
        }
        else if (SelectedLine != _searchResultLines.First())
        {
            ChangeSelectedLine(_selectedLineIndex - 1);
            SelectedLine.MovePrevious();
            SelectedResultNumber -= 1;
        }
        else
        {
            // Wraps from the first hit to the last hit line and moves its cursor back once. The
            // number becomes the total, 3 in the example above.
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
        // A positive count means at least one line is listed, because lines without hits are never
        // kept, so index 0 exists.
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
        SelectedLine = _searchResultLines[_selectedLineIndex];
    }
}
