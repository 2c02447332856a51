/*
 * Converts a saved offline form from the version 2 shape to the version 3 shape in one pass.
 * UpgradeToV3 keeps the saved-form status fields as they are and hands the form body to ToV3Form,
 * which rebuilds only the metadata through ToV3Meta. ToV3Meta fans out to small mappers for each
 * nested part. Optional parts go through ToOptional so that absent values stay absent. Enum
 * mappers throw on values they do not know, except ToSystem, which falls back to UNKNOWN, so one
 * unexpected state or entity value aborts the whole upgrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Repositories.V2Forms;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using GatewayRecords = Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Repositories.Upgrades
{
    public static class SavedFormV2Extensions
    {
        /// <summary>
        /// Entry point for the upgrade. The send, delete, distribution, conflict-resolution, server
        /// and workspace fields and the expiry date pass through unchanged. The AMS paths are read
        /// from the version 2 metadata, not from the converted metadata. The last constructor
        /// argument is always false for an upgraded form.
        /// </summary>
        public static SavedForm UpgradeToV3(this SavedFormV2 v2Form)
        {
            var newFormDto = ToV3Form(v2Form.FormDto);

            return new SavedForm(v2Form.ClientId,
                                    newFormDto,
                                    v2Form.SendStatus,
                                    v2Form.DeleteStatus,
                                    v2Form.IsManagedByDistribution,
                                    v2Form.IsRequiredForConflictResolution,
                                    v2Form.IsOnServer,
                                    v2Form.WorkspaceState,
                                    v2Form.FormDto.Meta.AmsPaths,
                                    v2Form.ExpiryDate,
                                    false);
        }
        
        
        /// <summary>
        /// Data and AdditionalProperties are assigned straight across and only Meta is converted. A
        /// v2 form whose metadata is not MetaV2 therefore fails here, through ToV3Meta.
        /// </summary>
        private static FormV3 ToV3Form(Form v2FormFormDto)
        {
            return new FormV3()
                      {
                          Data = v2FormFormDto.Data,
                          Meta = ToV3Meta(v2FormFormDto.Meta),
                          AdditionalProperties = v2FormFormDto.AdditionalProperties
                      };
        }

        /// <summary>
        /// Accepts only MetaV2. Any other Meta subtype, or null (for which the type test is false),
        /// ends in ArgumentException. Attachments, Completed and Issued are optional and stay null
        /// when absent. Created, CurrentState and LastModified are dereferenced by their mappers
        /// and so must be present.
        /// </summary>
        private static MetaV3 ToV3Meta(Meta meta)
        {
            if (meta is MetaV2 metaV2)
            {
                // FormatVersion is fixed at 3.0.0 and HistoricId is null in every upgraded form.
                // CcRmsName is derived from the v2 FormCategory rather than copied.
                return new MetaV3()
                          {
                              AdditionalProperties = meta.AdditionalProperties,
                              Attachments = ToOptional(meta.Attachments, ToV3Attachments),
                              CcRmsName = ToCcRmsName(meta.FormCategory),
                              Completed = ToOptional(metaV2.Completed, ToCompleted),
                              Created = ToCreated(metaV2.Created),
                              CurrentState = ToCurrentState(metaV2.CurrentState),
                              DocumentId = metaV2.DocumentId,
                              Entities = ToEntityMeta(metaV2.Entities),
                              FormatVersion = "3.0.0",
                              FormName = meta.FormName,
                              HistoricId = null,
                              Issued = ToOptional(metaV2.Issued, ToIssued),
                              Tenant = metaV2.Tenant,
                              LastModified = ToLastModified(metaV2.LastModified)
                          };

            }
            throw new ArgumentException("Unsupported type of meta, expected metav2", nameof(meta));
        }

        /// <summary>
        /// Maps every entity link one for one, keeping its Id. A single link with an unknown entity
        /// type or link state throws and stops the whole upgrade.
        /// </summary>
        private static List<EntityFormMetaV3> ToEntityMeta(ICollection<EntityFormMeta> entities)
        {
            return entities.ToNonNull()
                              .Select(x => new EntityFormMetaV3()
                                           {
                                               AdditionalProperties = x.AdditionalProperties,
                                               EntityType = ToEntityType(x.EntityType),
                                               Id = x.Id,
                                               IssuedVictimReceipts = ToVictimReceipt(x.IssuedVictimReceipts),
                                               LinkState = ToLinkState(x.LinkState)
                                           })
                              .ToList();
        }

        /// <summary>
        /// One-to-one enum mapping. Any value outside Linked, Unlinked and Discarded throws
        /// ArgumentOutOfRangeException rather than being dropped.
        /// </summary>
        private static EntityFormMetaV3LinkState ToLinkState(EntityFormMetaLinkState argLinkState)
        {
            return argLinkState switch
                   {
                       EntityFormMetaLinkState.Linked     => EntityFormMetaV3LinkState.Linked,
                       EntityFormMetaLinkState.Unlinked   => EntityFormMetaV3LinkState.Unlinked,
                       EntityFormMetaLinkState.Discarded  => EntityFormMetaV3LinkState.Discarded,
                       _ => throw new ArgumentOutOfRangeException(nameof(argLinkState), argLinkState, null)
                   };
        }

        /// <summary>
        /// Copies each victim receipt field by field, including the contact details and the
        /// UseEmail and UseWebPortal choices, so receipts already issued keep their delivery
        /// settings.
        /// </summary>
        private static List<EntityFormMetaVictimReceiptV3> ToVictimReceipt(ICollection<EntityFormMetaVictimReceipt> argIssuedVictimReceipts)
        {
            return argIssuedVictimReceipts.ToNonNull()
                                             .Select(x => new EntityFormMetaVictimReceiptV3()
                                                          {
                                                              AdditionalProperties = x.AdditionalProperties,
                                                              CaseNumber = x.CaseNumber,
                                                              Email = x.Email,
                                                              Id = x.Id,
                                                              PhoneNumber = x.PhoneNumber,
                                                              Timestamp = x.Timestamp,
                                                              UseEmail = x.UseEmail,
                                                              UseWebPortal = x.UseWebPortal
                                                          })
                                             .ToList();
        }

        /// <summary>
        /// Same strict pattern as ToLinkState: Person, Vehicle, Property and Organization carry
        /// over, and anything else throws.
        /// </summary>
        private static EntityFormMetaV3EntityType ToEntityType(EntityFormMetaEntityType argEntityType)
        {
            EntityFormMetaV3EntityType res;
            res = argEntityType switch
                  {
                      EntityFormMetaEntityType.Person       => EntityFormMetaV3EntityType.Person,
                      EntityFormMetaEntityType.Vehicle      => EntityFormMetaV3EntityType.Vehicle,
                      EntityFormMetaEntityType.Property     => EntityFormMetaV3EntityType.Property,
                      EntityFormMetaEntityType.Organization => EntityFormMetaV3EntityType.Organization,
                      _                                     => throw new ArgumentOutOfRangeException(nameof(argEntityType), argEntityType, null)
                  };
            return res;
        }

        /// <summary>
        /// System is mapped only when present and otherwise stays null. Passing null to ToSystem
        /// would instead turn a missing system into UNKNOWN.
        /// </summary>
        private static IssuedV3 ToIssued(Issued issued)
        {
            return new IssuedV3()
                      {
                          AdditionalProperties = issued.AdditionalProperties,
                          PoolType             = issued.PoolType,
                          SerialNumber         = issued.SerialNumber,
                          System               = issued.System == null ? null : ToSystem(issued.System),
                          Timestamp            = issued.Timestamp,
                          User                 = issued.User
                      };
        }

        /// <summary>
        /// UserId is always null after the upgrade. System goes through ToSystem, so a missing or
        /// unrecognised system becomes UNKNOWN.
        /// </summary>
        private static LastModifiedV3 ToLastModified(LastModified lastModified)
        {
            return new LastModifiedV3()
                      {
                          AdditionalProperties     = lastModified.AdditionalProperties,
                          AppInstallId             = lastModified.AppInstallId,
                          ClientSentTimestamp      = lastModified.ClientSentTimestamp,
                          DeviceId                 = lastModified.DeviceId,
                          LastModifiedTimestamp    = lastModified.LastModifiedTimestamp,
                          ServerReceivedTimestamp  = lastModified.ServerReceivedTimestamp,
                          System                   = ToSystem(lastModified.System),
                          User                     = lastModified.User,
                          UserId                   = null
                      };
        }

        /// <summary>
        /// State is required and mapped strictly. SentStatus is optional: ToOptional returns null
        /// for a missing status without calling ToSentStatus.
        /// </summary>
        private static CurrentStateV3 ToCurrentState(CurrentState currentState)
        {
            return new CurrentStateV3()
                      {
                          AdditionalProperties = currentState.AdditionalProperties,
                          SentStatus           = ToOptional(currentState.SentStatus, ToSentStatus),
                          State                = ToCurrentStateState(currentState.State)
                      };
        }

        /// <summary>
        /// A null state throws the same ArgumentOutOfRangeException as an unknown one, so every v2
        /// form must carry a current state to be upgraded.
        /// </summary>
        private static CurrentStateV3State ToCurrentStateState(CurrentStateState? currentStateState)
        {
            CurrentStateV3State res;
            if (currentStateState != null) res = currentStateState switch
                                                 {
                                                     CurrentStateState.CREATED   => CurrentStateV3State.CREATED,
                                                     CurrentStateState.DRAFT     => CurrentStateV3State.DRAFT,
                                                     CurrentStateState.SHARED    => CurrentStateV3State.SHARED,
                                                     CurrentStateState.CANCELLED => CurrentStateV3State.CANCELLED,
                                                     CurrentStateState.ISSUED    => CurrentStateV3State.ISSUED,
                                                     CurrentStateState.COMPLETED => CurrentStateV3State.COMPLETED,
                                                     _                           => throw new ArgumentOutOfRangeException(nameof(currentStateState), currentStateState, null)
                                                 };
            else throw new ArgumentOutOfRangeException(nameof(currentStateState), currentStateState, null);

            return res;
        }

        /// <summary>
        /// The null branch is not reached from ToCurrentState, because ToOptional filters out null
        /// first. For example, a null SentStatus gives null, SENDING gives SENDING, and an unlisted
        /// value throws.
        /// </summary>
        private static CurrentStateV3SentStatus? ToSentStatus(CurrentStateSentStatus? currentStateSentStatus)
        {
            CurrentStateV3SentStatus res;
            if (currentStateSentStatus != null) res = currentStateSentStatus switch
                                                      {
                                                          CurrentStateSentStatus.EVIDENCE_PENDING => CurrentStateV3SentStatus.Unknown,
                                                          CurrentStateSentStatus.SENDING          => CurrentStateV3SentStatus.Queued,
                                                          CurrentStateSentStatus.SENT_TO_CCRECORDS      => CurrentStateV3SentStatus.Sent,
                                                          CurrentStateSentStatus.SENT             => CurrentStateV3SentStatus.Received,
                                                          _                                       => throw new ArgumentOutOfRangeException(nameof(currentStateSentStatus), currentStateSentStatus, null)
                                                      };
            else throw new ArgumentOutOfRangeException(nameof(currentStateSentStatus), currentStateSentStatus, null);

            return res;
        }

        /// <summary>
        /// A missing created timestamp becomes the default value of its type through
        /// GetValueOrDefault instead of staying null. UserId is always null, and Location is
        /// converted only when present.
        /// </summary>
        private static CreatedV3 ToCreated(Created created)
        {
            return new CreatedV3()
                      {
                          User = created.User,
                          UserId = null,
                          Timestamp = created.Timestamp.GetValueOrDefault(),
                          System = ToSystem(created.System),
                          AdditionalProperties = created.AdditionalProperties,
                          Location = ToOptional(created.Location, ToLocation)
                      };
        }
        /// <summary>
        /// Copies the position fields straight across between the two location types. Only Source
        /// needs an enum mapping, and it stays null when the v2 location has none.
        /// </summary>
        private static GatewayRecords.CreatedLocation ToLocation(V2Forms.CreatedLocation createdLocation)
        {
            return new GatewayRecords.CreatedLocation()
                      {
                          Latitude             = createdLocation.Latitude,
                          Longitude            = createdLocation.Longitude,
                          HorizontalAccuracy   = createdLocation.HorizontalAccuracy,
                          Altitude             = createdLocation.Altitude,
                          HorizontalConfidence = createdLocation.HorizontalConfidence,
                          Speed                = createdLocation.Speed,
                          CaptureTime          = createdLocation.CaptureTime,
                          Direction            = createdLocation.Direction,
                          Source               = ToOptional(createdLocation.Source, ToCreatedLocationSource)
                      };
        }

        /// <summary>
        /// Gps and Network carry over and any other value throws. The null branch is reached only
        /// by a direct call, since ToOptional already returns null for a null source.
        /// </summary>
        private static GatewayRecords.CreatedLocationSource? ToCreatedLocationSource(V2Forms.CreatedLocationSource? createdLocationSource)
        {
            GatewayRecords.CreatedLocationSource res;
            if (createdLocationSource != null) res = createdLocationSource switch
                                                     {
                                                         V2Forms.CreatedLocationSource.Gps     => GatewayRecords.CreatedLocationSource.System,
                                                         V2Forms.CreatedLocationSource.Network => GatewayRecords.CreatedLocationSource.System,
                                                         _                  => throw new ArgumentOutOfRangeException(nameof(createdLocationSource), createdLocationSource, null)
                                                     };
            else throw new ArgumentOutOfRangeException(nameof(createdLocationSource), createdLocationSource, null);

            return res;
        }

        /// <summary>
        /// Both workflow parts are optional and stay null when absent. System follows ToSystem, so
        /// a missing system here becomes UNKNOWN rather than null.
        /// </summary>
        private static CompletedV3 ToCompleted(Completed completed)
        {
            return new CompletedV3()
                      {
                          User                      = completed.User,
                          Timestamp                 = completed.Timestamp,
                          System                    = ToSystem(completed.System),  
                          AcknowledgedTimestamp     = completed.AcknowledgedTimestamp,
                          AdditionalProperties      = completed.AdditionalProperties,
                          CloudWorkflow             = ToOptional(completed.CloudWorkflow, ToCloudWorkflow),
                          OnPremWorkflow            = ToOptional(completed.OnPremWorkflow, ToOnPremWorkflow),
                          SentToCcRecordsTimestamp  = completed.SentToCcRecordsTimestamp,
                      };

        }

        /// <summary>
        /// Status is assigned directly, with no mapping between value sets.
        /// </summary>
        private static OnPremWorkflowV3 ToOnPremWorkflow(OnPremWorkflow completedOnPremWorkflow)
        {
            return new OnPremWorkflowV3()
                      {
                          AdditionalProperties = completedOnPremWorkflow.AdditionalProperties,
                          Status               = completedOnPremWorkflow.Status
                      };

        }

        /// <summary>
        /// Workflow state, title and due date are assigned directly, without translation.
        /// </summary>
        private static CloudWorkflowV3 ToCloudWorkflow(CloudWorkflow completedCloudWorkflow)
        {
            return new CloudWorkflowV3()
                      {
                          AdditionalProperties = completedCloudWorkflow.AdditionalProperties,
                          CurrentState = completedCloudWorkflow.CurrentState,
                          CurrentStateTitle = completedCloudWorkflow.CurrentStateTitle,
                          DueDate = completedCloudWorkflow.DueDate
                      };
        }

        

        /// <summary>
        /// The only lenient enum mapper here: null and any value not listed both become UNKNOWN, so
        /// the system field never stops an upgrade. For example, CCCAD maps to CCCAD, while a null
        /// system on Created becomes UNKNOWN.
        /// </summary>
        private static GatewayRecords.SystemName ToSystem(V2Forms.SystemName? completedSystem)
        {
            GatewayRecords.SystemName res;
            if (completedSystem != null)
            {
                res = completedSystem switch
                      {
                          V2Forms.SystemName.CCResponder  => GatewayRecords.SystemName.CCResponder,
                          V2Forms.SystemName.Flex         => GatewayRecords.SystemName.Flex,
                          V2Forms.SystemName.P1RMS        => GatewayRecords.SystemName.P1RMS,
                          V2Forms.SystemName.CCRecords    => GatewayRecords.SystemName.CCRecords,
                          V2Forms.SystemName.CCCAD        => GatewayRecords.SystemName.CCCAD,
                          V2Forms.SystemName.CCRMS        => GatewayRecords.SystemName.CCRMS,
                          V2Forms.SystemName.VAULT        => GatewayRecords.SystemName.VAULT,
                          _                               => GatewayRecords.SystemName.UNKNOWN
                      };
            }
            else
            {
                res = GatewayRecords.SystemName.UNKNOWN;
            }
            return res;    

        }

        /// <summary>
        /// Keeps the id, category, content type and evidence link of each attachment. This is
        /// reached only through ToOptional, so a null list yields a null list, while an empty list
        /// yields an empty list.
        /// </summary>
        private static ICollection<AttachmentV3> ToV3Attachments(ICollection<Attachment> metaAttachments)
        {
            return metaAttachments.ToNonNull()
                                     .Select(x => new AttachmentV3()
                                                  {
                                                      AttachmentId         = x.AttachmentId,
                                                      Category             = x.Category,
                                                      ContentType          = x.ContentType,
                                                      EvidenceId           = x.EvidenceId,
                                                      AdditionalProperties = x.AdditionalProperties
                                                  })
                                     .ToList();
        }

        /// <summary>
        /// Translates the v2 form category into the name used by the v3 metadata. Several incident
        /// categories collapse into one: caseReport, lawIncident, readOnlyIncidentRecord,
        /// incidentRecord and ccRmsLawIncident all give law-incident. Some names change spelling,
        /// such as stopDemographics to stop-demographics and profiling to stop-profiling. An
        /// unlisted category, or null (which no constant pattern matches), falls to the discard and
        /// gives other.
        /// </summary>
        private static string ToCcRmsName(string metaFormCategory)
        {
            return metaFormCategory switch
                       {
                           "citation"               => "citation",
                           "fieldInterview"         => "fieldInterview",
                           "stopDemographics"       => "stop-demographics", 
                           "profiling"              => "stop-profiling",
                           "caseReport"             => "law-incident",
                           "lawIncident"            => "law-incident",
                           "readOnlyIncidentRecord" => "law-incident",
                           "incidentRecord"         => "law-incident",
                           "ccRmsLawIncident"       => "law-incident",
                           "callForService"         => "call-for-service",
                           "other"                  => "other",
                           _                        => "other" 
                       };
        }
        /// <summary>
        /// Treats any value equal to default(V) as absent and returns default(T) without calling
        /// the converter. For references and nullable enums that means null, so converters never
        /// see null. For a plain value type, the zero value would count as absent too.
        /// </summary>
        private static T ToOptional<T,V>(V value, Func<V,T> converter)
        {

            return EqualityComparer<V>.Default.Equals(value, default)
                          ? default
                          : converter(value);
        }
    }

}
