/*
 * Turns one premise hazard model into read-only display values, all computed once in the
 * constructor. Nullable parts of the model fall back to zero or empty strings. A list of labelled
 * display fields is built from the model in a fixed order: type, priority, owner info, one entry
 * per contact, then address, description, record title and comment.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadHazardViewModel : ViewModelBase
    {
        public CadHazardViewModel(ICadPremiseHazard model)
        {
            Model = model;

            Priority = model.Priority;
            Type = model.Type?.Code;
            DisplayOrder = model.Type?.DisplayOrder ?? 0;
            // Proximity must be assigned before ShowAddress below, because IsDirectHit reads it.
            Proximity = model.Proximity;
            // The cast truncates toward zero, so a distance of 12.9 shows as "12". A missing
            // distance gives an empty string here and 0 in Distance.
            DistanceDisplayString = model.Distance.HasValue ? $"{(int) model.Distance.Value}" : string.Empty;
            Distance = model.Distance ?? 0;
            Title = model.RecordTitle;
            Comment = model.Comments;
            Address = model.Address != null ? model.Address.ToString() : string.Empty;
            // The address is shown only when it has visible text and the hazard is not a direct
            // hit.
            ShowAddress = !string.IsNullOrWhiteSpace(Address) && !IsDirectHit;

            // CreateFields reads the Type property, so this call comes after Type is assigned.
            Fields = new DisplayFieldCollection(CreateFields(model));
        }

        public string DetailTitle => Resources.Cad_Hazard;

        public ICadPremiseHazard Model { get; }
        public CadPremiseHazardPriority Priority { get; }

        public string Type { get; }

        public int DisplayOrder { get; }

        public CadPremiseHazardProximity Proximity { get; }

        public bool IsDirectHit => Proximity == CadPremiseHazardProximity.DirectHit;

        public string DistanceDisplayString { get; }

        public double Distance { get; }

        public string Title { get; }

        public string Comment { get; }

        public string Address { get; }

        public bool ShowAddress { get; }

        public DisplayFieldCollection Fields { get; }

        private IEnumerable<DisplayFieldViewModel> CreateFields(ICadPremiseHazard model)
        {
            // Blank entries are dropped before joining. An owner name "A" with a blank address
            // gives "A", and when both are blank the value is empty.
            List<string> ownerInfo = new List<string> {model.OwnerName, model.OwnerAddress};

            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardType, Type);
            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldPriority, model.Priority.ToString());
            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldOwnerInfo, string.Join(
                    ", ", ownerInfo.Where(x => !string.IsNullOrWhiteSpace(x))));

            foreach (var contactField in CreateContactFields(model))
            {
                yield return contactField;
            }

            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldAddress, model.Address?.ToString());
            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldDescription, model.Address?.Description ?? "");
            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldRecordTitle, model.RecordTitle ?? "");
            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldComment, model.Comments ?? "");
        }

        private IEnumerable<DisplayFieldViewModel> CreateContactFields(ICadPremiseHazard model)
        {
            // A null contact list yields no contact fields. Otherwise contacts are numbered from 1
            // in list order, so the second contact's label is formatted with 2.
            if (model.Contacts != null)
            {
                int number = 1;

                foreach (var contact in model.Contacts)
                {
                    yield return CreateContactField(contact, number);
                    number++;
                }
            }
        }

        private DisplayFieldViewModel CreateContactField(ICadContact contact, int number)
        {
            string? value = contact.ContactName;

            return new DisplayFieldViewModel(
                string.Format(Resources.Cad_HazardFieldContact, number), value);
        }
    }
}
