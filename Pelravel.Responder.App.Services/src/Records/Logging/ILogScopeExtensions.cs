/*
 * Adds a form's or a note's ids to a log scope, and each method returns the scope so calls can
 * chain. A null form or note still passes every property name, with null values.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Records.Logging;

public static class ILogScopeExtensions
{
    public static ILogScope Form(this ILogScope scope, IForm? form)
    {
        return scope
            .AddProperty("formServerId", form?.Id)
            .AddProperty("formClientId", form?.ClientId)
            .AddProperty("formName", form?.MetaData?.FormName);
    }

    public static ILogScope Note(this ILogScope scope, INote? note)
    {
        return scope
            .AddProperty("noteServerId", note?.ServerId)
            .AddProperty("noteClientId", note?.ClientId);
    }
}
