/*
 * Optional filter on master entities. When no entities are set, it accepts everything; otherwise
 * it accepts any overlap.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public class ExistingFormFilter
    {
        /// <summary>
        /// This is a property, so every access returns a new instance.
        /// </summary>
        public static ExistingFormFilter Create => new ExistingFormFilter();

        public IReadOnlyList<MasterEntity> MasterEntities { get; private set; }
        
        /// <summary>
        /// Mutates this instance and returns it, so calls can be chained after Create.
        /// </summary>
        public ExistingFormFilter WithMasterEntities(params MasterEntity[] masterEntities)
        {
            MasterEntities = masterEntities.ToList();
            return this;
        }

        public bool IsAnyMasterEntityValid(params MasterEntity[] masterEntities)
        {
            // Null MasterEntities means no filter, so the result is true. With a Person filter,
            // asking for (Vehicle, Person) gives true, and an empty argument list gives false.
            return (MasterEntities is not { }) || masterEntities.Any(x => MasterEntities.Contains(x));
        } 
    }
}
