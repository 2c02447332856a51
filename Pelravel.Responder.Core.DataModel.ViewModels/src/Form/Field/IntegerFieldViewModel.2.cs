/*
 * Text-bound view model for an integer field whose value type is double?, forwarding construction
 * to the base class and exposing the field's unit.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public class IntegerFieldViewModel : BasePrimitiveTextBoundFieldViewModel<double?, IIntegerField>
	{
		public IntegerFieldViewModel(
		    IIntegerField intField,
		    ICompositeNodeViewModel parentViewModel,
		    IFormViewModelContext formViewModelContext
		) : base(
		    intField,
		    parentViewModel,
		    formViewModelContext
		)
		{
		}

		/// <summary>
		/// Read straight from the field on each access, so it is null whenever the field has no
		/// unit.
		/// </summary>
		public IntegerFieldTypeUnit? Unit => Field.Unit;
	}
}
