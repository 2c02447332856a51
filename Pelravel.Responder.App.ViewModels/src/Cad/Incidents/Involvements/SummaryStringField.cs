/*
 * A summary text piece that may be bold, and that shows its value followed by the separator (", "
 * by default) unless the separator is blank.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;

public class SummaryStringField : SummaryFieldBase
{
	private string _separator;

	public SummaryStringField(string value, bool isBold = false) : base(value)
	{
		IsBold = isBold;
		_separator = ", ";
	}

	public override string Value => string.IsNullOrWhiteSpace(Separator) ? base.Value : $"{base.Value}{Separator}";

	public bool IsBold { get; }

	public string Separator
	{
		get => _separator;
		set
		{
			if (SetProperty(ref _separator, value))
			{
				// Value includes the separator, so its change is raised too.
				RaisePropertyChanged(nameof(Value));
			}
		}
	}
}
