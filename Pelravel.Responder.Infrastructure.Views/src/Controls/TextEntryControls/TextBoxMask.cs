/*
 * Holds an edit buffer shaped by a pattern string, where each pattern char is a separator kept
 * literally, a currency marker shown as the culture's currency symbol, or an entry slot shown as
 * '_'. The constructor splits the pattern into runs of identical chars and maps every index to its
 * run, which decides whether a group such as a day or month has input and can be finalised. Text
 * is written one char at a time, as a pasted string or as a whole value; each slot is checked
 * through TextBoxMaskPatternInfo, and UnMaskedInput reads the buffer back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pelravel.Responder.Infrastructure.Views.Controls.TextEntryControls;

public class TextBoxMask
{
    // Constructor
    // ---------------
    public TextBoxMask(string pattern)
    {
        Pattern = pattern;
        // For "00/00/0000", indices 0 and 1 map to run '0' 0-1, index 2 to run '/' 2-2, and
        // indices 3 and 4 to run '0' 3-4.
        PatternRanges = InitialisePatternRanges(pattern);
        // For "00/00/0000" the buffer starts as "__/__/____".
        Input = InitialiseInput(pattern);
    }

    // Properties
    // ---------------
    public int Length => Input.Length;
    public string MaskedInput => Input.ToString();
    public string UnMaskedInput => UnMask();

    // Public Methods
    // ---------------
    public void ResetInput() => ResetInput(startIndex: 0, endIndex: Input.Length - 1);
    public void ResetInput(int startIndex) => ResetInput(startIndex, endIndex: startIndex);

    public void ResetInput(int startIndex, int endIndex)
    {
        // Clearing is clamped: indices outside the pattern are skipped, a negative start ends the
        // loop at once, and separator slots keep their char.
        for (int i = startIndex; i >= 0 && i < Input.Length && i <= endIndex; i++)
        {
            if (!IsSeparatorAtIndex(i))
            {
                Input[i] = InputMask;
            }
        }
    }

    public void UpdateInputFromValue(string inputText)
    {
        ResetInput();

        if (string.IsNullOrWhiteSpace(inputText))
        {
            return;
        }

        // The value is copied position by position, so the text index and the buffer index are the
        // same; "12/05/2024" into "00/00/0000" fills every slot.
        for (int textIndex = 0; textIndex < inputText.Length && textIndex < Input.Length; textIndex++)
        {
            char inputChar = inputText[textIndex];
            if (IsSeparator(inputChar))
            {
                continue;
            }

            // Copying stops at the first char that does not fit its slot, keeping what was already
            // written, and '_' is let through on entry slots. Example: "1/05/2024" writes '1',
            // skips the '/' at index 1, then stops at index 2 because '0' cannot go on the
            // pattern's '/', giving "1_/__/____".
            if (!IsValidInputForPattern(textIndex, inputChar) && !(IsInputMask(inputChar) && IsPatternAtIndex(textIndex)))
            {
                break;
            }

            Input[textIndex] = inputChar;
        }
    }

    public bool UpdateInput(string inputText, int startIndex, out int nextIndex)
    {
        int textIndex = 0;
        nextIndex = startIndex;

        if (string.IsNullOrWhiteSpace(inputText))
        {
            return false;
        }

        // Each char in the input text that is valid for the Pattern at the current index is written into the input.
        // Separators in the input text move the current index past the next separator of the Pattern.
        while (textIndex < inputText.Length && nextIndex < Input.Length)
        {
            // Example with "00/00/0000" from index 0 and text "1/5": '1' lands at 0, the '/' jumps
            // from 1 past the separator at 2 to index 3, and '5' lands at 3, leaving "1_/5_/____"
            // and nextIndex 4.
            char inputChar = inputText[textIndex++];
            if (IsSeparator(inputChar))
            {
                // As long as we aren't at a separator, find the next one so we populate correctly
                if (!IsSeparatorAtIndex(nextIndex))
                {
                    nextIndex = FindNextSeparatorIndex(nextIndex);
                }
                nextIndex++;
                continue;
            }

            // A non-separator char that meets a separator slot also ends the copy, so "123" writes
            // only "12".
            if (!IsValidInputForPattern(nextIndex, inputChar) && !(IsInputMask(inputChar) && IsPatternAtIndex(nextIndex)))
            {
                break; // Break instead of throwing exceptions because we don't care if there are issues
            }

            Input[nextIndex] = inputChar;
            nextIndex++;
        }

        // True only reports that the text was not blank, even when nothing was written.
        return true;
    }

    /// <summary>
    /// Attempts to update the char input based on the pattern at the provided index. Does the following things (in this order):
    /// <list type="bullet">
    /// <item />Returns false if the index is not in Input range
    /// <item />Moves to the next valid input index if the current index is a separator, returning early if the input is a separator too
    /// <item />Asserts whether the input char is a separator, and continues past the next separator if the current input can be finalised
    /// <item />Finally checks if the pattern matches the input, and populates the InputText based on Pattern
    /// </list>
    /// </summary>
    /// <param name="inputChar">Input character to validate</param>
    /// <param name="index">Current index within the InputText</param>
    /// <param name="nextIndex">Param to hold the next index of the InputText for the next available input space.</param>
    /// <returns>True if index, separator or formatted chars are valid, false otherwise.</returns>
    public bool UpdateInput(char inputChar, int index, out int nextIndex)
    {
        // nextIndex starts at the given index, and a false result leaves it there even after index
        // has moved past a separator.
        nextIndex = index;
        if (!IsInputInRange(index))
        {
            return false; // Return early if getting input outside of range, we don't care
        }

        if (IsSeparatorAtIndex(index))
        {
            // Update the index, we don't care about invalid input such as /, since the user will never be able to type that.
            index = FindNextValidInputIndex(index);
            if (IsSeparator(inputChar))
            {
                nextIndex = index; // Separator encountered, return early with update index so they can continue typing
                return true;
            }
        }
        
        if (IsSeparator(inputChar))
        {
            // A separator finishes the current group only if it already holds input: after '1' at
            // index 0, typing '/' at index 1 gives nextIndex 3; in an empty group the separator is
            // ignored and nextIndex stays put.
            if (CanFinaliseCurrentInput(index))
            {
                FinaliseCurrentInput(index, out _);
                nextIndex = FindNextSeparatorIndex(nextIndex) + 1;
            }

            return true; // Separator encountered, return early so we don't overwrite the input from the separator char
        }

        if (IsValidInputForPattern(index, inputChar))
        {
            Input[index] = inputChar;
            // Example: '5' at index 3 is stored and nextIndex becomes 4; at index 4 it becomes 6,
            // skipping the '/' at 5.
            FinaliseCurrentInput(index, out nextIndex);
            return true;
        }

        return false;
    }

    public bool IsValidInput(int index, char inputChar)
    {
        if (!IsInputInRange(index))
        {
            return false;
        }

        // Mirrors UpdateInput: at a separator slot any char passes because UpdateInput moves on
        // first, a separator passes when the current group has input, and otherwise the slot's
        // pattern decides.
        return IsSeparatorAtIndex(index) || (IsSeparator(inputChar) && CanFinaliseCurrentInput(index)) || IsValidInputForPattern(index, inputChar);
    }

    protected virtual bool CanFinaliseCurrentInput(int currentIndex)
    {
        // Looks up the run holding currentIndex and asks whether any of its slots has input; the
        // dictionary throws for an index outside the pattern, so callers check the range first.
        TextBoxMaskPatternRange patternRanges = PatternRanges[currentIndex];
        return HasInputInRange(patternRanges.StartIndex, patternRanges.EndIndex);
    }

    protected virtual void FinaliseCurrentInput(int currentIndex, out int nextIndex)
    {
        // Overridable; the base version only moves to the next entry slot.
        nextIndex = FindNextValidInputIndex(currentIndex); // Set the next index to the next valid char
    }

    private static Dictionary<int, TextBoxMaskPatternRange> InitialisePatternRanges(string pattern)
    {
        Dictionary<int, TextBoxMaskPatternRange> patternRanges = new();
        foreach (TextBoxMaskPatternRange range in GeneratePatternRanges(pattern))
        {
            for (int i = range.StartIndex; i <= range.EndIndex; i++)
            {
                patternRanges[i] = range;
            }
        }
        return patternRanges;
    }

    private static IEnumerable<TextBoxMaskPatternRange> GeneratePatternRanges(string pattern)
    {
        if (string.IsNullOrEmpty(pattern))
        {
            yield break;
        }

        // Walks the pattern once, closing a run whenever the char changes and once more at the
        // last char; "00/00" yields '0' 0-1, '/' 2-2 and '0' 3-4.
        char currentPattern = pattern[0];
        int startIndex = 0;

        for (int x = 0; x < pattern.Length; x++)
        {
            char p = pattern[x];
            bool isLast = x == pattern.Length - 1;

            if (!Equals(p, currentPattern))
            {
                yield return new(currentPattern, startIndex, x - 1);
                currentPattern = p;
                startIndex = x;
            }

            if (isLast)
            {
                yield return new(currentPattern, startIndex, x);
            }
        }
    }

    private StringBuilder InitialiseInput(string datePattern)
    {
        StringBuilder defaultInputText = new();

        foreach (char c in datePattern)
        {
            // Checked before the separator test because '$' is also a separator.
            if (IsCurrency(c))
            {
                defaultInputText.Append(TextBoxMaskPatternInfo.GetCurrencySymbol());
                continue;
            }

            defaultInputText.Append(IsSeparator(c) ? c : InputMask);
        }

        return defaultInputText;
    }

    private string UnMask()
    {
        StringBuilder unmasked = new StringBuilder();
        // Example: buffer "12/_5/____" has its last input at 4, so the result is "12/ 5"; trailing
        // slots are dropped, an inner '_' becomes a space, and no input at all gives an empty
        // string.
        int lastValidInputIndex = FindLastValidInputIndex();

        if (lastValidInputIndex >= 0)
        {
            for (int i = 0; i <= lastValidInputIndex; i++)
            {
                char chr = Input[i];
                char unMask = Equals(chr, InputMask) ? InputUnMask : chr;
                unmasked.Append(unMask);
            }

            return unmasked.ToString();
        }

        return string.Empty;
    }

    public int FindLastValidInputIndex()
    {
        // Returns -1 when no slot has input.
        int index = Input.Length - 1;
        while (index >= 0 && !HasValidInputAtIndex(index))
        {
            index--;
        }

        return index;
    }

    public int FindPrevValidInputIndex(int index)
    {
        index--;
        // Steps back over separator slots but never below 0; index 0 is returned without being
        // checked.
        while (index > 0 && IsSeparatorAtIndex(index))
        {
            index--;
        }

        return Math.Max(0, index);
    }

    public int FindNextValidInputIndex(int index)
    {
        index++;
        while (index < Input.Length && IsSeparatorAtIndex(index))
        {
            index++;
        }

        // Can return Input.Length, meaning no entry slot is left after index.
        return Math.Min(Input.Length, index);
    }

    public int FindNextSeparatorIndex(int index)
    {
        index++;
        while (index < Input.Length && !IsSeparatorAtIndex(index))
        {
            index++;
        }

        // Searches strictly after index and returns Input.Length when no separator follows.
        return index;
    }

    public bool HasInputInRange(int startIndex, int endIndex)
    {
        // Avoid linq
        bool any = false;
        // Stops at the first char that is neither a separator nor '_'; indices past the pattern
        // end the loop.
        for (int i = startIndex; !any && IsInputInRange(i) && i <= endIndex; i++)
        {
            char chr = Input[i];
            any = !IsSeparator(chr) && !IsInputMask(chr);
        }
        return any;
    }


    public bool HasValidInputAtIndex(int index)
    {
        return IsInputInRange(index) && !IsSeparatorAtIndex(index) && !Equals(Input[index], InputMask);
    }

    public virtual bool IsValidInputForPattern(int index, char inputChar)
    {
        // Separator and literal pattern chars have no validator, so they always return false here.
        return IsInputInRange(index) && TextBoxMaskPatternInfo.IsValidInputForPattern(Pattern[index], inputChar);
    }

    public virtual bool IsPatternAtIndex(int index) => IsInputInRange(index) && TextBoxMaskPatternInfo.IsPattern(Pattern[index]);
    public bool IsSeparatorAtIndex(int index) => IsInputInRange(index) && TextBoxMaskPatternInfo.IsSeparator(Pattern[index]);

    public bool IsSeparator(char c) => TextBoxMaskPatternInfo.IsSeparator(c);
    public bool IsCurrency(char c) => TextBoxMaskPatternInfo.IsCurrency(c);
    /// <summary>
    /// The range is measured against the pattern, not the buffer.
    /// </summary>
    public bool IsInputInRange(int index) => index >= 0 && index < Pattern.Length;
    public bool IsInputMask(char c) => Equals(c, InputMask);

    // Constants
    // ---------------
    protected const char InputMask = '_';
    protected const char InputUnMask = ' ';

    // Fields
    // ---------------
    protected readonly StringBuilder Input;
    protected readonly string Pattern;
    protected readonly IReadOnlyDictionary<int, TextBoxMaskPatternRange> PatternRanges;
}
