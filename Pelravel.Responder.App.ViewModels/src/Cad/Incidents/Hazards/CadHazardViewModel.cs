/*
 * Turns one premise hazard model into display values and an ordered list of labelled fields for a
 * detail tab. Initialize copies everything from the model once, and the private setters are never
 * called again, so a changed hazard needs a new view model, which is what the hazard list builds
 * on each refresh. The hazard list's collection views sort and group by Distance, DisplayOrder,
 * Priority, Type, Title and IsDirectHit. Fields is built last, because CreateFields reads
 * HasAttachments, Type and DistanceDisplayString, which are set earlier in Initialize.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Resources = Pelravel.Responder.App.ViewModels.Cad.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards
{
    public class CadHazardViewModel :
        BaseLoggingViewModel,
        IParameterizedViewModel<ICadPremiseHazard, INavigationContext>,
        ITabDetail
    {
        #region Fields

        /// <summary>
        /// Decides together with the model's attachment count whether an attachments field is
        /// shown.
        /// </summary>
        private readonly IFeatureService _featureService;

        /// <summary>
        /// Kept only to pass on to each attachment view model.
        /// </summary>
        private INavigationContext _navigationContext;

        #endregion

        #region Constructors

        public CadHazardViewModel(
            ILogger<CadHazardViewModel> logger,
            IUiContext uiContext,
            IFeatureService featureService)
            : base(
                logger,
                uiContext)
        {
            _featureService = featureService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Falls back to the generic hazard label when the type code is null or empty.
        /// </summary>
        public string DetailTitle =>
            !string.IsNullOrEmpty(Type)
                ? Type
                : Resources.Cad_Hazard;

        public ICadPremiseHazard Model { get; private set; }

        public CadPremiseHazardPriority Priority { get; private set; }

        public string Type { get; private set; }

        public int DisplayOrder { get; private set; }

        public CadPremiseHazardProximity Proximity { get; private set; }

        /// <summary>
        /// Drives grouping and the first sort key in the list, and hides the address for direct
        /// hits.
        /// </summary>
        public bool IsDirectHit => Proximity == CadPremiseHazardProximity.DirectHit;

        public string DistanceDisplayString { get; private set; }

        /// <summary>
        /// Is 0 when the model has no distance, so hazards without a distance sort ahead of
        /// measured ones in the ascending sort.
        /// </summary>
        public double Distance { get; private set; }

        public string Title { get; private set; }

        public string Comment { get; private set; }

        public string Address { get; private set; }

        public bool ShowAddress { get; private set; }

        public bool HasAttachments { get; private set; }

        public DisplayFieldCollection Fields { get; private set; }

        #endregion

        #region Methods

        public void Initialize(
            ICadPremiseHazard model,
            INavigationContext navigationContext)
        {
            _navigationContext = navigationContext;

            Model = model;

            Priority = model.Priority;
            // A missing type gives a null Type and a DisplayOrder of 0.
            Type = model.Type?.Code;
            DisplayOrder = model.Type?.DisplayOrder ?? 0;

            Proximity = model.Proximity;
            // The distance is truncated, not rounded, to whole units: 12.9 shows as "12" followed
            // by the meter unit's enum member value. The string is empty when the model has no
            // distance.
            DistanceDisplayString = model.Distance == null
                ? string.Empty
                : $"{(int)model.Distance.Value} {Pelravel.Responder.Infrastructure.Util.Extensions.EnumExtensions.GetEnumMemberValue(CadUnitOfMeasure.Meter)}";
            Distance = model.Distance ?? 0;
            Title = model.RecordTitle;
            Comment = model.Comments;

            Address = model.Address != null ? model.Address.ToString() : string.Empty;

            // The address is shown only when it has visible text and the hazard is not a direct
            // hit.
            ShowAddress = !string.IsNullOrWhiteSpace(Address) && !IsDirectHit;
            
            // The attachment count is read only when the feature is enabled, because &&
            // short-circuits.
            HasAttachments =
                _featureService.IsPremiseHazardsAttachmentsEnabled()
                && model.Attachments.Count > 0;

            // Must stay the last step, since the fields read values that are set above.
            Fields = new DisplayFieldCollection(CreateFields(model), false);
        }

        private IEnumerable<DisplayFieldViewModel> CreateFields(
            ICadPremiseHazard model)
        {
            // When attachments are shown, they are the first field in the list.
            if (HasAttachments)
            {
                yield return CreateAttachmentsField(model.Attachments);
            }

            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardType,
                Type);

            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldPriority,
                model.Priority.ToString());

            // The owner name and owner address are joined with a comma separator.
            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldOwnerInfo,
                TextUtil.ConcatenateWithSeparator(
                    ", ",
                    model.OwnerName,
                    model.OwnerAddress));

            // Contact fields sit between the owner and address fields, one per contact.
            foreach (var contactsField in CreateContactFields(model))
            {
                yield return contactsField;
            }

            // This value can be null when the hazard has no address, while the fields below fall
            // back to empty strings.
            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldAddress,
                model
                    .Address
                    ?.ToString());
            
            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldDescription,
                model
                    .Address
                    ?.Description ?? "");

            // Reuses the truncated distance text, so the value is empty when the model has no
            // distance.
            yield return new DisplayFieldViewModel(
                Infrastructure.ViewModels.Properties.Resources.Infrastructure_Distance,
                DistanceDisplayString);

            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldRecordTitle,
                model.RecordTitle ?? "");

            yield return new DisplayFieldViewModel(
                Resources.Cad_HazardFieldComment,
                model.Comments ?? "");
        }

        private CadHazardAttachmentsFieldViewModel CreateAttachmentsField(ICollection<ICadPremiseHazardAttachment> attachments)
        {
            // Each attachment gets its own view model from the factory, and the list is built at
            // once with ToList.
            return
                new CadHazardAttachmentsFieldViewModel(
                    attachments
                        .Select(
                            attachment => _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadHazardAttachmentViewModel, ICadPremiseHazardAttachment, INavigationContext>(
                                attachment,
                                _navigationContext))
                        .ToList());
        }

        private IEnumerable<DisplayFieldViewModel> CreateContactFields(
            ICadPremiseHazard model)
        {
            // A null contact list yields no contact fields.
            if (model.Contacts != null)
            {
                // Contacts are numbered from 1 in enumeration order, so the third contact's label
                // is formatted with 3.
                var number = 1;

                foreach (var contact in model.Contacts)
                {
                    yield return CreateContactField(
                        contact,
                        number);

                    number++;
                }
            }
        }

        private DisplayFieldViewModel CreateContactField(
            ICadContact contact,
            int number)
        {
            var value = contact.ContactName;

            return
                new DisplayFieldViewModel(
                    string.Format(
                        Resources.Cad_HazardFieldContact,
                        number),
                    value);
        }

        #endregion
    }
}
