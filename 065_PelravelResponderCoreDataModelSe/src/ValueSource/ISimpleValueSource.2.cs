namespace Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

public interface ISimpleValueSource<out TValue>
{
	TValue Value { get; }
}
