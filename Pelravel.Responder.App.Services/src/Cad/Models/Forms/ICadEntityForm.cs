/*
 * A CAD form that is also an entity source and sink, with the IsRunSearchAfterChecked flag.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.Services.Cad.Models.Forms
{
    public interface ICadEntityForm<T> : ICadForm<T>, IEntitySource, IEntitySink
    {
        bool IsRunSearchAfterChecked { get; }
    }

}
