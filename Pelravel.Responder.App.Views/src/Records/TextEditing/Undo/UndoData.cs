/*
 * Holds one undo step: an ordered list of text changes plus the selection to restore. TryAppend
 * folds a following single-character change into this step, so a typed or backspaced run of
 * non-whitespace undoes as one unit.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Undo;

public class UndoData
{
	public List<BaseTextChange> Changes { get; }
	public SelectionRange SelectionRange { get; set; }

	public UndoData()
	{
		Changes = new List<BaseTextChange>();
	}

	public TextOffset LastOffset()
	{
		if (Changes.Count > 0)
		{
			var last = Changes[^1];
			// The caret goes after the last insert or to the start of the last removal; with no
			// changes, it goes to the selection's start.
			var offset = last.ChangeType == TextChangeType.Insert ? last.Range.MaxOffset : last.Range.MinOffset;
			return new TextOffset(last.Index, offset);
		}
		return SelectionRange.MinOffset;
	}

	public bool TryAppend(UndoData other)
	{
		bool isAppended = false;
		// Merges only one single-character TextChange into the same Index as the last change.
		if (other != null && other.Changes.Count == 1 && Changes.Count > 0)
		{
			var lastChange = Changes[^1];
			var newChange = other.Changes[0] as TextChange;
			if (newChange != null)
			{
				if (newChange.Range.Length == 1 && lastChange.Index == newChange.Index)
				{
					//Contigious append is supported when same length & index;
					if (lastChange.Range.MaxOffset == newChange.Range.MinOffset &&
					    lastChange.ChangeType == TextChangeType.Insert &&
					    newChange.ChangeType == TextChangeType.Insert)
					{
						if (lastChange is TextChange textChange)
						{
							isAppended = TryAppendInsertTextChange(textChange, newChange);
						}
						else if (lastChange is CollectionChange collectionChange)
						{
							isAppended = TryAppendInsertCollectionChange(collectionChange, newChange);
						}
					}

					// Backspacing: the new removal must end where the last began, so 4..5 after
					// 5..6 merges.
					if (lastChange.Range.MinOffset == newChange.Range.MaxOffset &&
					    lastChange.ChangeType == TextChangeType.Remove &&
					    newChange.ChangeType == TextChangeType.Remove)
					{
						if (lastChange is TextChange textChange)
						{
							isAppended = TryAppendRemoveTextChange(textChange, newChange);
						}
					}
				}
			}
		}

		return isAppended;
	}

	private bool TryAppendRemoveTextChange(TextChange lastChange, TextChange newChange)
	{
		var isAppended = false;
		// Checks the two characters meeting at the join, so reaching whitespace ends the merged
		// removal.
		if (!char.IsWhiteSpace(lastChange.DataItem.Data[0]) && !char.IsWhiteSpace(newChange.DataItem.Data[^1]))
		{
			lastChange.AppendRemove(newChange);
			isAppended = true;
		}
		return isAppended;
	}

	private bool TryAppendInsertTextChange(TextChange lastChange, TextChange newChange)
	{
		var isAppended = false;
		// Whitespace on either side of the join keeps it out of the run.
		if (!char.IsWhiteSpace(lastChange.DataItem.Data[^1]) && !char.IsWhiteSpace(newChange.DataItem.Data[0]))
		{
			lastChange.AppendInsert(newChange);
			isAppended = true;
		}
		return isAppended;
	}

	private bool TryAppendInsertCollectionChange(CollectionChange collectionChange, TextChange newChange)
	{
		var isAppended = false;
		if (collectionChange.Range.Length == 1 && collectionChange.DataItem.Type == NoteItemType.Text)
		{
			if (!char.IsWhiteSpace(collectionChange.DataItem.Data[^1]) && !char.IsWhiteSpace(newChange.DataItem.Data[0]))
			{
				// Here the new change is added as its own entry rather than folded into the
				// collection change.
				Changes.Add(newChange);
				isAppended = true;
			}
		}
		return isAppended;
	}
}
