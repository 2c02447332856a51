using System.Reflection;

namespace Pelravel.Responder.Tests.App;

/// <summary>
/// Stands for a service that another part, Windows or WPF hands in: each member answers with the
/// value, or the function of the call's arguments, given under its name (a property under its own
/// name), and every call's member name is added to the calls list. Members without an answer return
/// the default value, or a finished task.
/// </summary>
internal class Fake : DispatchProxy
{
    private Dictionary<string, object?> _answers = new();
    private List<string> _calls = new();

    public static T Of<T>(List<string>? calls = null, params (string Member, object? Answer)[] answers) where T : class
    {
        var proxy = Create<T, Fake>();
        var fake = (Fake)(object)proxy;
        fake._answers = answers.ToDictionary(a => a.Member, a => a.Answer);
        fake._calls = calls ?? new List<string>();
        return proxy;
    }

    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
    {
        var name = targetMethod!.Name.StartsWith("get_") ? targetMethod.Name[4..] : targetMethod.Name;
        _calls.Add(name);
        var answer = _answers.GetValueOrDefault(name);
        if (answer is Func<object?[], object?> function)
        {
            return function(args ?? []);
        }

        var type = targetMethod.ReturnType;
        if (answer != null || type == typeof(void))
        {
            return answer;
        }

        return type == typeof(Task) ? Task.CompletedTask : type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
