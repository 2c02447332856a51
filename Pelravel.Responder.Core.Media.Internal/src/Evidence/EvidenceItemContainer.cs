/*
 * Holds one evidence item behind a lock: the first read of Value builds it with the supplied
 * factory, and EnsureInitialized runs the supplied initializer on it once. Both members take the
 * same lock, so concurrent callers get the same item and see a single completed initializer run.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Evidence;

internal class EvidenceItemContainer
{
    private readonly object _lock = new();
    private readonly string _id;
    private readonly Func<string, EvidenceType, IInternalEvidenceItem> _factory;
    private readonly Action<IInternalEvidenceItem, EvidenceType> _initializer;
    private IInternalEvidenceItem? _value;

    private readonly EvidenceType _evidenceType;
    private bool _initialized = false;

    public EvidenceItemContainer(string id, EvidenceType evidenceType, Func<string, EvidenceType,IInternalEvidenceItem> factory, Action<IInternalEvidenceItem, EvidenceType> initializer)
    {
        _id = id;
        _evidenceType = evidenceType;
        _factory = factory;
        _initializer = initializer;
    }

    public IInternalEvidenceItem Value
    {
        get
        {
            lock (_lock)
            {
                // If the factory throws, _value stays null, and the next read calls the factory
                // again.
                if (_value == null)
                {
                    _value = _factory(_id, _evidenceType);
                }

                return _value;
            }
        }
    }

    public void EnsureInitialized()
    {
        lock (_lock)
        {
            if (!_initialized)
            {
                // Reading Value here takes the same lock again, which C# allows on the same
                // thread. If the initializer throws, _initialized stays false, and the next call
                // reruns it on the same item.
                _initializer(Value, _evidenceType);
                _initialized = true;
            }
        }
    }
}
