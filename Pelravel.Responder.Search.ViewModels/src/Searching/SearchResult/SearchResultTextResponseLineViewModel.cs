/*
 * Represents one line of a text response that can be searched, stepped through match by match and
 * copied to the clipboard. Search stores the character position of every case-insensitive match
 * and clears the selection. MoveNext and MovePrevious then walk those positions, and moving past
 * either end deselects and returns false. The incoming highlights are turned into styled spans
 * once, in the constructor.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResult;

public class SearchResultTextResponseLineViewModel : ViewModelBase
{
    private bool _isSelected = false;
    /// <summary>
    /// Backs Indexes and holds the character positions of the matches in Text, replaced on each
    /// Search.
    /// </summary>
    private IList<int> _results;
    private int? _selectedResult;
    /// <summary>
    /// Position within _results of the selected match, meaningful only while _isSelected is true.
    /// </summary>
    private int _selectedResultIndex;
    private ICommand? _copyLineCommand;
    private readonly IClipboardManager _clipboardManager;

    public SearchResultTextResponseLineViewModel(string text, IList<HighlightViewModel> highlights, IClipboardManager clipboardManager)
    {
        _clipboardManager = clipboardManager;
        Text = text;
        Highlights = highlights.ToNonNull().Select(ConvertToDefinition).ToList();
    }

    public string Text { get; }
    public IReadOnlyList<TextHighlightDefinition> Highlights { get; }
    public ICommand CopyLineCommand => _copyLineCommand ??= new ActionCommand(CopyLine);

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
        Deselect();
        Indexes = TextHelper.GetIndexesOfKeyword(Text, searchText, StringComparison.OrdinalIgnoreCase).ToList();

        return _results.Count;
    }

    public bool MoveNext()
    {
        // With three matches, an unselected line goes to the first, then the second, then the
        // third, and the next call deselects and returns false.
        if (_isSelected && _selectedResultIndex == (_results.Count - 1))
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
            // Starting from no selection jumps to the last match, the mirror of MoveNext.
            SelectResult(_results.Count - 1);
        }

        return _isSelected;
    }

    private void SelectResult(int resultIndex)
    {
        _selectedResultIndex = resultIndex;
        // SelectedResult exposes the character position of the match, not its position in the
        // list.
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
        // The span starts at the highlight's StartIndex and runs for the length of its text.
        return new TextHighlightDefinition(vm.StartIndex, vm.Text.Length, ConvertToStyle(vm));
    }

    private static TextHighlightStyle ConvertToStyle(HighlightViewModel vm)
    {
        // Every level is bold. None, Low and any unlisted value share one colour token, while
        // Unknown and High each get their own.
        return vm.Level switch
        {
            HighlightLevel.Unknown => new TextHighlightStyle() { ForegroundToken = "chip-neutral", IsBold = true },
            HighlightLevel.None => new TextHighlightStyle() { ForegroundToken = "accent-dark-gold", IsBold = true },
            HighlightLevel.Low => new TextHighlightStyle() { ForegroundToken = "accent-dark-gold", IsBold = true },
            HighlightLevel.High => new TextHighlightStyle() { ForegroundToken = "chip-red", IsBold = true },
            _ => new TextHighlightStyle() { ForegroundToken = "accent-dark-gold", IsBold = true },
        };
    }
}
