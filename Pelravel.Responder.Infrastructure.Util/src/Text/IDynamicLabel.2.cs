/*
 * Exposes a disposable string Value together with a ValueChanged event.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Util.Text
{
	public interface IDynamicLabel : IDisposable
	{
		event EventHandler ValueChanged;

		string Value { get; }
	}
}
