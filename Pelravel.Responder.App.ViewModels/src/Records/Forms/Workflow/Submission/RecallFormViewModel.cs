/*
 * Builds the recall dialog's form view from the recall form's child fields, then places a fixed
 * information label ahead of them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;

public class RecallFormViewModel : BaseSimpleFormViewModel<IRecallForm>
{
	public RecallFormViewModel(
		ILogger<RecallFormViewModel> logger, 
		IFormViewModelContext formViewModelContext)
		: base(logger, formViewModelContext)
	{
	}

	/// <summary>
	/// These children are the source fields, and GenerateFields below adds the label on top of the
	/// base result.
	/// </summary>
	protected override IEnumerable<Core.DataModel.Services.Form.IField> GetFormFields(IRecallForm form) =>
		form.Children;
	
	protected override ObservableCollection<IBaseFieldViewModel> GenerateFields(IRecallForm form)
	{
		var result = base.GenerateFields(form);
		// insert an info label at the front of the form 
		var infoLabelField = new RecallInformationLabelFieldViewModel(this, Context);
		result.Insert(0, infoLabelField);
		return result;
	}
}
