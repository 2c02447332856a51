/*
 * Builds internal sections from a section spec or from composite field configs, one at a time or
 * as a read-only collection for many configs.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;

public interface ISectionFactory
{
    IInternalSection CreateSection(ISectionSpec spec);
    IInternalSection CreateSection(ICompositeFieldConfig config);
    IReadOnlyCollection<IInternalSection> CreateSections(IEnumerable<ICompositeFieldConfig> configs);
}
