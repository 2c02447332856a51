/*
 * Field view model for a single primitive value read from a field info's value function.
 * Initialize must run first, because until then Id, Label and Value stay null or default.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

public abstract class BaseBoloPrimitiveFieldViewModel<TValue> : BaseBoloFieldViewModel
{
    private BaseBoloFieldInfo<TValue>? _fieldInfo;

    protected BaseBoloPrimitiveFieldViewModel(ILogger<BaseBoloPrimitiveFieldViewModel<TValue>> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }
    public override string? Id => _fieldInfo?.Id;
    public override string? Label => _fieldInfo?.Label;

    public TValue? Value { get; protected set => SetProperty(ref field, value); }

    public void Initialize(BaseBoloFieldInfo<TValue> fieldInfo)
    {
        _fieldInfo = fieldInfo;
        Refresh();
    }

    public override void Refresh()
    {
        // Value falls back to default when there is no field info or no value function. It is
        // re-read from the function on every refresh.
        Value = _fieldInfo?.ValueFunc == null ? default : _fieldInfo.ValueFunc();

        base.Refresh();
    }
}
