/*
 * Converts a form whose Meta is the V1 shape into the V2 shape, in place on the Form. Fields
 * common to both shapes are copied over. Created, Issued and Completed are rebuilt from matching
 * entries in the V1 status history. The current state, sent status and the system credited for
 * each step are derived from the V1 State and the form category. UpgradeForm first records the V1
 * meta and the parsed category, because every Create and Calculate method reads those two fields.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Internal.Model.Form;

namespace Pelravel.Responder.Records.Services.Internal.Repositories.Upgrades
{
    public class MetaV1ToV2Upgrader
    {
        /// <summary>
        /// Set only by the SavedForm constructor; Upgrade returns it, so with the Form constructor
        /// Upgrade returns an unset value.
        /// </summary>
        private readonly SavedForm _savedForm;
        private readonly Form _form;
        /// <summary>
        /// Both fields are filled by UpgradeForm just before CreateMetaV2 runs and are read by all
        /// the builder methods below.
        /// </summary>
        private MetaV1 _metaV1;
        private FormCategory _formCategory;

        /// <summary>
        /// Chains to the Form constructor with the saved form's FormDto, so upgrading changes the
        /// Meta of the form the SavedForm already holds.
        /// </summary>
        public MetaV1ToV2Upgrader(SavedForm savedForm) : this(savedForm.FormDto)
        {
            _savedForm = savedForm;
        }

        public MetaV1ToV2Upgrader(Form form)
        {
            _form = form;
        }

        [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
        public SavedForm Upgrade()
        {
            UpgradeForm();
            return _savedForm;
        }

        public Form UpgradeForm()
        {
            // Acts only when the form is non-null and its Meta is a MetaV1; otherwise the form
            // comes back untouched, so a second call on an upgraded form does nothing.
            if (_form is { Meta: MetaV1 metaV1 })
            {
                _metaV1 = metaV1;

                // The category must be set before CreateMetaV2, since the system and state
                // calculations switch on it.
                _formCategory = ((Meta)metaV1).FormCategory.GetEnumMemberFromValue<FormCategory>();
                _form.Meta = CreateMetaV2();
            }

            return _form;
        }

        [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
        private MetaV2 CreateMetaV2()
        {
            // Shared fields are read through the base Meta type, AddedSections from MetaV1 itself,
            // and the remaining blocks are built from the V1 state and history.
            return new MetaV2
            {
                Tenant = ((Meta)_metaV1).Tenant,
                AmsPaths = ((Meta)_metaV1).AmsPaths,
                FormName = ((Meta)_metaV1).FormName,
                FormCategory = ((Meta)_metaV1).FormCategory,
                DocumentId = ((Meta)_metaV1).DocumentId,
                VersionId = ((Meta)_metaV1).VersionId,
                Attachments = ((Meta)_metaV1).Attachments,
                AddedSections = _metaV1.AddedSections,

                LastModified = CreateLastModified(),
                Created = CreateCreated(),
                Issued = CreateIssued(),
                Completed = CreateCompleted(),
                CurrentState = CreateCurrentState()
            };
        }

        [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
        private LastModified CreateLastModified()
        {
            // V1 has a single Timestamp, so it becomes LastModifiedTimestamp and the client-sent
            // and server-received times stay null; a missing Source gives null device, install and
            // user.
            return new LastModified
            {
                System = CalculateLastModifiedSystem(),

                DeviceId = _metaV1.Source?.DeviceId,
                AppInstallId = _metaV1.Source?.AppInstallId,
                User = _metaV1.Source?.User,

                LastModifiedTimestamp = _metaV1.Timestamp,
                ClientSentTimestamp = null,
                ServerReceivedTimestamp = null
            };
        }

        [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
        private Created CreateCreated()
        {
            var historyItem = GetHistoryItem(StatusChangeHistoryAction.Created);

            // No Created history entry means the V2 form has no Created block at all.
            if (historyItem == null) return null;

            return new Created
            {
                System = CalculateCreatedSystem(),

                Timestamp = historyItem.Timestamp,
                User = historyItem.User,

                Location = CreateCreatedLocation(historyItem.Location)
            };
        }

        private CreatedLocation CreateCreatedLocation(Location historyItemLocation)
        {
            // A history entry without a location gives a Created block with a null Location.
            if (historyItemLocation == null) return null;

            return new CreatedLocation
            {
                Latitude = historyItemLocation.Latitude,
                Longitude = historyItemLocation.Longitude
            };
        }

        [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
        private Issued CreateIssued()
        {
            var historyItem = GetHistoryItem(StatusChangeHistoryAction.Issued);

            // Like Created, Issued is null without an Issued history entry, and its system is
            // always Client.
            return historyItem == null
                ? null
                : new Issued
                {
                    System = CalculateIssuedSystem(),

                    Timestamp = historyItem.Timestamp,
                    User = historyItem.User
                };
        }

        [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
        private Completed CreateCompleted()
        {
            var completedHistoryItem = GetHistoryItem(StatusChangeHistoryAction.Completed);
            var sentToCcRecordsHistoryItem = GetHistoryItem(StatusChangeHistoryAction.SentToCcRecords);

            // The Completed entry is required; the SentToCcRecords entry is optional and only
            // feeds the fallback below.
            if (completedHistoryItem == null) return null;

            var retValue = new Completed
            {
                System = CalculateCompletedSystem(),
            };

            // The or-pattern groups the two categories before the &&. Other categories or states
            // get a Completed block carrying only System. Example: an AgencyForm in
            // HoldingComplete with no SentToCcRecords entry gets both its sent and acknowledged
            // timestamps from the V1 Timestamp.
            if (_formCategory is FormCategory.AgencyForm or FormCategory.General && (_metaV1.State is State.Completed or State.HoldingComplete or State.Returned))
            {
                retValue.Timestamp = completedHistoryItem.Timestamp;
                retValue.User = completedHistoryItem.User;
                retValue.SentToCcRecordsTimestamp = sentToCcRecordsHistoryItem?.Timestamp ?? _metaV1.Timestamp;
                retValue.AcknowledgedTimestamp = sentToCcRecordsHistoryItem?.Timestamp ?? _metaV1.Timestamp;
            }

            return retValue;
        }

        [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
        private CurrentState CreateCurrentState()
        {
            return new CurrentState
            {
                State = CalculateCurrentState(),
                SentStatus = CalculateSentStatus()
            };
        }

        /// <summary>
        /// TrainingAndTesting is always Acknowledged. Otherwise Completed maps to Sent,
        /// HoldingComplete to Holding and Returned to Acknowledged, and any other state, such as
        /// Editable, gives null.
        /// </summary>
        private CurrentStateSentStatus? CalculateSentStatus()
        {
            var state = _metaV1.State;

            if (_formCategory != FormCategory.TrainingAndTesting)
            {
                switch (state)
                {
                    case State.Completed:
                        return CurrentStateSentStatus.Sent;
                    case State.HoldingComplete:
                        return CurrentStateSentStatus.Holding;
                    case State.Returned:
                        return CurrentStateSentStatus.Acknowledged;
                }

                return null;
            }

            return CurrentStateSentStatus.Acknowledged;
        }

        /// <summary>
        /// Only MissingPersonLocationReport depends on state: OnWeb credits Cwo and every other
        /// state Client. Unlisted categories also fall to Client.
        /// </summary>
        private SystemName CalculateCreatedSystem()
        {
            var currentState = CalculateCurrentState();

            return _formCategory switch
            {
                FormCategory.MissingPersonLocationReport => currentState switch
                {
                    CurrentStateState.New => SystemName.Client,
                    CurrentStateState.SentLocked => SystemName.Client,
                    CurrentStateState.OnWeb => SystemName.Cwo,
                    _ => SystemName.Client
                },
                FormCategory.AgencyForm => SystemName.Client,
                FormCategory.General => SystemName.Client,
                FormCategory.CCRecordsRequest => SystemName.Client,
                FormCategory.Returnable => SystemName.Client,
                FormCategory.MhpMilestone => SystemName.MobileHp,
                FormCategory.TrainingAndTesting => SystemName.Server,
                _ => SystemName.Client,
            };
        }

        private SystemName CalculateIssuedSystem()
        {
            return SystemName.Client;
        }

        /// <summary>
        /// Unlike creation, MissingPersonLocationReport completion is always credited to Cwo,
        /// whatever the state.
        /// </summary>
        private SystemName CalculateCompletedSystem()
        {
            return _formCategory switch
            {
                FormCategory.AgencyForm => SystemName.Client,
                FormCategory.General => SystemName.Client,
                FormCategory.CCRecordsRequest => SystemName.Client,
                FormCategory.Returnable => SystemName.Client,
                FormCategory.MhpMilestone => SystemName.MobileHp,
                FormCategory.TrainingAndTesting => SystemName.Server,
                FormCategory.MissingPersonLocationReport => SystemName.Cwo,
                _ => SystemName.Client,
            };
        }

        private SystemName CalculateLastModifiedSystem()
        {
            // The arms are tried in order, so MhpMilestone or MissingPersonLocationReport in an
            // unlisted state, such as Locked, falls to the final Client arm. Example:
            // MissingPersonLocationReport in SentLocked gives MobileHp.
            return (_formCategory, CalculateCurrentState()) switch
            {
                (FormCategory.MhpMilestone, CurrentStateState.Editable) => SystemName.Client,
                (FormCategory.MhpMilestone, CurrentStateState.SentLocked) => SystemName.MobileHp,
                (FormCategory.MhpMilestone, CurrentStateState.OnWeb) => SystemName.MobileHp,
                (FormCategory.MissingPersonLocationReport, CurrentStateState.New) => SystemName.Client,
                (FormCategory.MissingPersonLocationReport, CurrentStateState.SentLocked) => SystemName.MobileHp,
                (FormCategory.MissingPersonLocationReport, CurrentStateState.OnWeb) => SystemName.Cwo,
                (FormCategory.AgencyForm, _) => SystemName.Client,
                (FormCategory.General, _) => SystemName.Client,
                (FormCategory.CCRecordsRequest, _) => SystemName.Client,
                (FormCategory.Returnable, _) => SystemName.Client,
                (FormCategory.TrainingAndTesting, _) => SystemName.Server,
                _ => SystemName.Client,
            };
        }

        private CurrentStateState CalculateCurrentState()
        {
            var state = _metaV1.State;

            // The loop body returns on its first pass, so for any category but TrainingAndTesting
            // the V1 State is mapped once.
            while (_formCategory != FormCategory.TrainingAndTesting)
            {
                // These currat state values get overridden for the Training and testing category since we are assuming they were used
                // on desktop and not able to be edited on mobile.

                return state switch
                {
                    State.Editable => CurrentStateState.Editable,
                    State.MhpCompleteRequested => CurrentStateState.SentLocked,
                    State.MhpCompleteInProgress => CurrentStateState.SentLocked,
                    State.MhpReturnedForAmendment => CurrentStateState.ReturnedForAmendment,
                    State.MhpEditRequested => CurrentStateState.Locked,
                    State.MhpEditInProgress => CurrentStateState.Locked,
                    State.Completed => CurrentStateState.OnWeb,
                    State.HoldingComplete => CurrentStateState.OnWeb,
                    State.Returned => CurrentStateState.OnWeb,
                    State.New => CurrentStateState.New,
                    _ => throw new System.ArgumentOutOfRangeException()
                };
            }

            return CurrentStateState.OnWeb;
        }

        private StatusChangeHistory GetHistoryItem(StatusChangeHistoryAction action)
        {
            // If several entries share the action, only the first one in list order is used; no
            // match gives null.
            var historyItem = _metaV1.History.FirstOrDefault(h => h.Action == action);
            return historyItem;
        }
    }
}
