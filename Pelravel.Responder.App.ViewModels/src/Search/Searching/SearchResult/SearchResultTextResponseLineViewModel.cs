/*
 * Represents one line of a text response for in-line keyword search, highlighting and copying.
 * Search finds every case-insensitive occurrence of a keyword and stores their start positions.
 * MoveNext and MovePrevious then walk those positions one at a time and leave the line at either
 * end, so a caller can carry on to another line. Highlights from the response are turned into
 * styling definitions once, at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Input;

using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;


namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResult;

public class SearchResultTextResponseLineViewModel: BaseLoggingViewModel
{
    /// <summary>
    /// _isSelected tracks whether a match is chosen; _selectedResultIndex is that match's place in
    /// the match list, and _selectedResult is its character position in Text.
    /// </summary>
    private bool _isSelected;
    private IList<int> _results = null!;
    private int? _selectedResult;
    private int _selectedResultIndex;
    private ICommand? _copyLineCommand;
    private readonly IClipboardManager _clipboardManager;

    public SearchResultTextResponseLineViewModel(
        ILogger<SearchResultTextResponseLineViewModel> logger,
        IUiContext uiContext, string text, IList<HighlightViewModel> highlights, IClipboardManager clipboardManager
        ) : base(logger, uiContext)
    {
        _clipboardManager = clipboardManager;
        Text = text;
        Highlights = highlights.ToNonNull().Select(ConvertToDefinition).ToList();
    }

    public string Text { get; }
    public IReadOnlyList<TextHighlightDefinition> Highlights { get; }

    public ICommand CopyLineCommand => _copyLineCommand ??= CreateCommand(UserAction.CopyLineFromCq, CopyLine);

    public IList<int> Indexes
    {
        get => _results;

        set => SetProperty(ref _results, value);
    }

    public int? SelectedResult
    {
        get => _selectedResult;

        set => SetProperty(ref _selectedResult, value);
    }

    public int Search(string searchText)
    {
        // Clearing the selection first keeps it from pointing into the previous keyword's matches.
        Deselect();

        Indexes = TextHelper
            .GetIndexesOfKeyword(Text, searchText, StringComparison.OrdinalIgnoreCase)
            .ToList();

        return _results.Count;
    }

    public bool MoveNext()
    {
        // With three matches, successive calls go from unselected to 0, then 1, then 2. A fourth
        // call deselects and returns false, and a further call starts again at 0.
        if (_isSelected && _selectedResultIndex == _results.Count - 1)
        {
            Deselect();
        }
        else if (_isSelected)
        {
            SelectResult(_selectedResultIndex + 1);
        }
        else
        {
            SelectResult(0);
        }

        return _isSelected;
    }

    public bool MovePrevious()
    {
        // Mirror of MoveNext: from unselected it starts at the last match, and it deselects after
        // the first match.
        if (_isSelected && _selectedResultIndex == 0)
        {
            Deselect();
        }
        else if (_isSelected)
        {
            SelectResult(_selectedResultIndex - 1);
        }
        else
        {
            SelectResult(_results.Count - 1);
        }

        return _isSelected;
    }

    private void SelectResult(int resultIndex)
    {
        _selectedResultIndex = resultIndex;
        // SelectedResult gets the character position stored at that place, not the place itself;
        // with matches at 4 and 20, place 1 selects position 20.
        SelectedResult = _results[_selectedResultIndex];
        _isSelected = true;
    }

    public void Deselect()
    {
        _isSelected = false;
        SelectedResult = null;
    }

    private void CopyLine()
    {
        _clipboardManager.SetText(Text, true);
    }

    private static TextHighlightDefinition ConvertToDefinition(HighlightViewModel vm)
    {
        // The span starts at the highlight's StartIndex in this line and runs for the length of
        // its text.
        return new TextHighlightDefinition(vm.StartIndex, vm.Text.Length, ConvertToStyle(vm));
    }

    private static TextHighlightStyle ConvertToStyle(HighlightViewModel vm)
    {
        // All levels are bold. Low uses the neutral chip colour and Critical the red chip colour;
        // Medium, High, a missing level and any other value use the dark gold accent.
        return vm.Level switch
        {
            HighlightLevel.Low => new TextHighlightStyle
            {
                ForegroundToken = "chip-neutral",
                IsBold = true
            },
            HighlightLevel.Medium => new TextHighlightStyle
            {
                ForegroundToken = "accent-dark-gold",
                IsBold = true
            },
            HighlightLevel.High => new TextHighlightStyle
            {
                ForegroundToken = "accent-dark-gold",
                IsBold = true
            },
            HighlightLevel.Critical => new TextHighlightStyle
            {
                ForegroundToken = "chip-red",
                IsBold = true
            },
            _ => new TextHighlightStyle
            {
                ForegroundToken = "accent-dark-gold",
                IsBold = true
            }
        };
    }
}
