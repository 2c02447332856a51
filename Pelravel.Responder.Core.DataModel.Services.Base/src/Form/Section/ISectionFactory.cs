/*
 * Creates internal sections from either a section spec or a composite field config; CreateSections
 * applies the config path to a whole sequence and returns a read-only collection.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Section
{
    public interface ISectionFactory
    {
        IInternalSection CreateSection(ISectionSpec spec);
        IInternalSection CreateSection(ICompositeFieldConfig config);
        IReadOnlyCollection<IInternalSection> CreateSections(IEnumerable<ICompositeFieldConfig> configs);
    }
}
