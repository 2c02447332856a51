namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

public interface IRangeValue
{
	string DisplayValue { get; }
	long? Min { get; }
	long? Max { get; }
	bool IsRange { get; }
	bool IsRepresentable { get; }
}
