/*
 * Base for parts of a root model. It holds the root and exposes the root's Lock, so every part
 * synchronizes on one object.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public class BaseCadSubModel<T> where T : IRootModel
{
    public BaseCadSubModel(T root)
    {
        Root = root;
    }

    protected T Root { get; }

    protected Lock Lock => Root.Lock;
}
