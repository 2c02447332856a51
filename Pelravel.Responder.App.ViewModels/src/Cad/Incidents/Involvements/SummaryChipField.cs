/*
 * A summary value shown as a chip, adding nothing to the base.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;

public class SummaryChipField : SummaryFieldBase
{
	public SummaryChipField(string value) : base(value)
	{
	}
}
