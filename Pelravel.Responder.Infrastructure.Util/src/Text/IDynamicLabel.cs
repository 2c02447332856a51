/*
 * A disposable label whose Value can change, announced through ValueChanged.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Util.Text;
public interface IDynamicLabel : IDisposable
{
    event EventHandler ValueChanged;
    string Value { get; }
}
