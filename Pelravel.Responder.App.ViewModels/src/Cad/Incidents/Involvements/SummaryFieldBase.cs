/*
 * Base for read-only summary values, where Value is fixed at construction but subclasses may
 * change how it is presented.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;

public abstract class SummaryFieldBase : BaseViewModel
{
	protected SummaryFieldBase(string value)
	{
		Value = value;
	}

	public virtual string Value { get; }
}
