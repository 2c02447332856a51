/*
 * Builds section objects from configuration. A section spec is first turned into a composite field
 * config, and the runtime type of that config then chooses a record section or a list section.
 * Every section it creates shares the one field context given to the factory.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Section
{
	public class SectionFactory : ISectionFactory
	{
		private readonly IFieldConfigFactory _fieldConfigFactory;
		private readonly IFieldContext _fieldContext;

		public SectionFactory(IFieldConfigFactory fieldConfigFactory, IFieldContext fieldContext)
		{
			_fieldConfigFactory = fieldConfigFactory;
			_fieldContext = fieldContext;
		}

		public IInternalSection CreateSection(ISectionSpec spec)
		{
			var config = _fieldConfigFactory.CreateCompositeConfig(spec);
			return CreateSection(config);
		}

		public IInternalSection CreateSection(ICompositeFieldConfig config)
		{
			IInternalSection section;
			// Record is tested before list, so a config that implements both interfaces becomes a
			// RecordSection.
			switch (config)
			{
				case IRecordFieldConfig recordConfig:
					section = new RecordSection(_fieldContext, recordConfig);
					break;

				case IListFieldConfig listConfig:
					section = new ListSection(_fieldContext, listConfig);
					break;

				default:
					// Any other composite config throws here instead of producing a section. A
					// null config matches no type pattern and also ends here.
					throw new ArgumentOutOfRangeException(nameof(config), config, null);
			}

			return section;
		}

		public IReadOnlyCollection<IInternalSection> CreateSections(IEnumerable<ICompositeFieldConfig> configs)
		{
			// ToList builds the list at once, so an unsupported config throws during this call and
			// not on a later enumeration.
			return configs.Select(CreateSection).ToList();
		}
	}
}
