/*
 * Builds a section view model that matches the section's kind and calls Init before returning it.
 * List sections get a ListSectionViewModel. Record sections are split by master entity: RMS
 * entities get entity-search and victim-receipt view models, victim entities get only the
 * victim-receipt workflow, and all others get neither. These services are resolved from the
 * provider on each call.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
	public class SectionViewModelFactory : ISectionViewModelFactory
	{
		private readonly IServiceProvider _services;

		public SectionViewModelFactory(IServiceProvider services)
		{
			_services = services;
		}

		public ISectionViewModel CreateViewModel(ISection section, IFormViewModelContext formViewModelContext, ICompositeNodeViewModel editableFormViewModel)
		{
			var viewModel = section switch
			{
				IListSection listSection => CreateListSection(listSection, formViewModelContext, editableFormViewModel),
				IRecordSection recordSection => CreateRecordSection(recordSection, formViewModelContext, editableFormViewModel),
				_ => throw new ArgumentOutOfRangeException(nameof(section), section, null)
			};

			viewModel.Init();

			return viewModel;
		}

		private ISectionViewModel CreateRecordSection(IRecordSection recordSection, IFormViewModelContext formViewModelContext, ICompositeNodeViewModel formViewModel)
		{
			// The RMS check runs first, so an entity that also counts as a victim entity takes
			// this branch.
			if (recordSection.MasterEntity.IsRmsEntity())
			{
				// GetService returns null for an unregistered service, and that null is passed on
				// to the constructor.
				EntitySearchViewModel entitySearchViewModel = _services.GetService<EntitySearchViewModel>();
				IVictimReceiptWorkflowViewModel victimReceiptWorkflowViewModel = _services.GetService<IVictimReceiptWorkflowViewModel>();
				return new EntityItemRecordSectionViewModel(recordSection, formViewModel, formViewModelContext, entitySearchViewModel, victimReceiptWorkflowViewModel);
			}
			else if (recordSection.MasterEntity.IsVictimEntity())
			{
				IVictimReceiptWorkflowViewModel victimReceiptWorkflowViewModel = _services.GetService<IVictimReceiptWorkflowViewModel>();
				return new RecordSectionViewModel(recordSection, formViewModel, formViewModelContext, victimReceiptWorkflowViewModel);
			}
			else
			{
				return new RecordSectionViewModel(recordSection, formViewModel, formViewModelContext);
			}
		}

		private ISectionViewModel CreateListSection(IListSection listSection, IFormViewModelContext formViewModelContext, ICompositeNodeViewModel formViewModel)
		{
			return new ListSectionViewModel(listSection, formViewModel, formViewModelContext);
		}
	}
}
