/*
 * Keeps a fixed-capacity stack in a ring buffer. Pushing beyond MaxSize overwrites the oldest
 * entry, so only the newest MaxSize items can be popped.
 */
using System;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Undo;

public class UndoStack<T>
{
	/// <summary>
	/// Slot of the top item; -1 after Reset.
	/// </summary>
	private int _index;
	private T[] _array;
	private int _count;
	private readonly int _maxSize;

	public UndoStack(int maxSize)
	{
		_maxSize = maxSize;
		Reset();
	}

	public int Count => _count;
	public int MaxSize => _maxSize;

	public void Clear()
	{
		Reset();
	}

	public void Push(T item)
	{
		// With a size of 0, the array is empty and pushes are ignored.
		if (_maxSize > 0)
		{
			Increment();
			_array[_index] = item;
		}
	}

	public T Peek()
	{
		return _index >= 0 && Count > 0 ? _array[_index] : default;
	}

	public T Pop()
	{
		if (_index >= 0 && Count > 0)
		{
			var topOfStack = _array[_index];
			Decrement();
			return topOfStack;
		}
		return default;
	}

	private void Increment()
	{
		_count = Math.Min(_maxSize, _count + 1);
		// Example with size 3: the fourth push wraps to slot 0, overwriting the oldest entry, and
		// the count stays 3.
		_index = _index == _array.Length - 1 ? 0 : _index + 1;
	}

	private void Decrement()
	{
		_count = Math.Max(0, _count - 1);
		// Wraps from slot 0 back to the last slot. Once the count reaches 0, the count checks make
		// Peek and Pop return default.
		_index = _index == 0 ? _maxSize - 1 : _index - 1;
	}

	private void Reset()
	{
		_array = new T[_maxSize];
		_index = -1;
		_count = 0;
	}
}
