/*
 * Wraps one historic unit of an incident for display. UpdateFromModel copies the call sign and
 * agency alias into bindable properties and replaces Fields with a single collection built from
 * UnitFields, which reads the current Model. The unit-badge members return fixed values and do not
 * read the model.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.Mapping.ViewModels;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.Generic;
using System.Linq;


namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Units
{
    public class CadIncidentHistoricUnitViewModel : BaseViewModel, IUnitBadgeInfo, IUpdateableModelWrapper<ICadIncidentHistoricUnit>, IModelWrapper<ICadIncidentHistoricUnit>
    {
        public CadIncidentHistoricUnitViewModel(ICadIncidentHistoricUnit historicUnit)
        {
            UpdateFromModel(historicUnit);
        }

        public void UpdateFromModel(ICadIncidentHistoricUnit model)
        {
            // Model is assigned first because the UnitFields iterator reads it.
            Model = model;
            CallSign = Model.CallSign;
            AgencyAlias = Model.AgencyAlias;
            // A new list is assigned on every update, so listeners of Fields see a property
            // change; the fields do not wrap.
            Fields = new List<DisplayFieldCollection>() { new DisplayFieldCollection(UnitFields, false) };
        }

        public ICadIncidentHistoricUnit Model
        {
            get;
            private set;
        }

        private string _callSign;
        public string CallSign
        {
            get => _callSign;
            private set => SetProperty(ref _callSign, value);
        }

        private string _agencyAlias;
        public string AgencyAlias
        {
            get => _agencyAlias;
            private set => SetProperty(ref _agencyAlias, value);
        }

        /// <summary>
        /// Fixed badge values: no agency code, status abbreviation or comment, status category None,
        /// always counted as in the user's agency, never primary, and no last update time.
        /// </summary>
        public string AgencyCode => string.Empty;
        public StatusCategoryCode StatusCategoryCode => StatusCategoryCode.None;
        public string StatusAbbreviation => string.Empty;
        public bool IsInUserAgencyOrUnknown => true;
        public bool IsPrimary => false;
        public string StatusComment => string.Empty;
        public DateTimeOffset? LastUpdatedTime => null;

        /// <summary>
        /// No map icon is supplied for historic units.
        /// </summary>
        public IMapIconDefinition? IconDefinition => null;
        
        private List<DisplayFieldCollection> _fields;
        public List<DisplayFieldCollection> Fields
        {
            get => _fields;
            private set => SetProperty(ref _fields, value);
        }

        private IEnumerable<DisplayFieldViewModel> UnitFields
        {
            get
            {

                yield return new DisplayFieldViewModel(Resources.Cad_CallSign, Model.CallSign);
                yield return new DisplayFieldViewModel(Resources.Cad_HeaderAgency, Model.AgencyAlias);
                // Personnel display names are joined with a comma and a space, so two people named
                // A and B give "A, B"; an empty list gives an empty string.
                yield return new DisplayFieldViewModel(string.Format(Resources.Cad_UnitPersonnel, Model.AssignedPersonnel.Count), string.Join(", ", Model.AssignedPersonnel.Select(x => x.DisplayName)));

            }
        }
    }


}
