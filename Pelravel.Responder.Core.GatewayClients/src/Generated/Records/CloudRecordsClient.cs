using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Records {

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum CurrentStateState : int {
        [EnumMember(Value = "CREATED")]
        CREATED = 0,
        [EnumMember(Value = "DRAFT")]
        DRAFT = 1,
        [EnumMember(Value = "SHARED")]
        SHARED = 2,
        [EnumMember(Value = "CANCELLED")]
        CANCELLED = 3,
        [EnumMember(Value = "ISSUED")]
        ISSUED = 4,
        [EnumMember(Value = "COMPLETED")]
        COMPLETED = 5,
    }

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum FormCategory : int {
        [EnumMember(Value = "lawIncident")]
        LawIncident = 0,
        [EnumMember(Value = "readOnlyIncidentRecord")]
        ReadOnlyIncidentRecord = 1,
        [EnumMember(Value = "incidentRecord")]
        IncidentRecord = 2,
        [EnumMember(Value = "caseReport")]
        CaseReport = 3,
        [EnumMember(Value = "callForService")]
        CallForService = 4,
    }

    [GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface IRecordsClient {
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<FormSendResponse>> SendFormAsync(string x_pelravel_document_id, FormSendRequest body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<FormSendResponse>> SendFormAsync(string x_pelravel_document_id, FormSendRequest body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<object>> UploadFormAsync(string formCategory, string x_pelravel_document_id, Form body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<object>> UploadFormAsync(string formCategory, string x_pelravel_document_id, Form body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<ICollection<SearchResponseItem>>> PostIncidentSearchAsync(FormCategory formCategory, SearchQuery body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<ICollection<SearchResponseItem>>> PostIncidentSearchAsync(FormCategory formCategory, SearchQuery body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResponseItem>> GetIncidentRecordByCaseNumberAsync(string caseNumber);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResponseItem>> GetIncidentRecordByCaseNumberAsync(string caseNumber, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Form>> GetFormAsync(string formCategory, string formId, string accept_Version);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Form>> GetFormAsync(string formCategory, string formId, string accept_Version, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResults>> PostPersonsSearchAsync(PersonsSearchQuery body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResults>> PostPersonsSearchAsync(PersonsSearchQuery body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResults>> PostVehiclesSearchAsync(VehiclesSearchQuery body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResults>> PostVehiclesSearchAsync(VehiclesSearchQuery body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RMSResult>> GetPersonAsync(string id);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RMSResult>> GetPersonAsync(string id, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RMSResult>> GetVehicleAsync(string id);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RMSResult>> GetVehicleAsync(string id, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<FormSendResponseV3>> SendFormV3Async(string formId, FormSendRequestV3 body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<FormSendResponseV3>> SendFormV3Async(string formId, FormSendRequestV3 body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> HeadIncidentRecordByCaseNumberV3Async(string caseNumber, string ccRmsName);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> HeadIncidentRecordByCaseNumberV3Async(string caseNumber, string ccRmsName, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<WorkflowUpdateResponse>> UpdateWorkflowStateAsync(string ccRmsName, string id, WorkflowUpdateRequest body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<WorkflowUpdateResponse>> UpdateWorkflowStateAsync(string ccRmsName, string id, WorkflowUpdateRequest body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<ICollection<SearchResponseItemV3>>> PostIncidentSearchV3Async(SearchQueryV3 body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<ICollection<SearchResponseItemV3>>> PostIncidentSearchV3Async(SearchQueryV3 body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<FormResponse>> GetFormV3Async(string ccRmsName, string id, Workflow? workflow, string accept_Version);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<FormResponse>> GetFormV3Async(string ccRmsName, string id, Workflow? workflow, string accept_Version, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResults>> PostPropertiesSearchAsync(PropertiesSearchQuery body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResults>> PostPropertiesSearchAsync(PropertiesSearchQuery body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResults>> PostOrganizationsSearchAsync(OrganizationsSearchQuery body);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SearchResults>> PostOrganizationsSearchAsync(OrganizationsSearchQuery body, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RMSResult>> GetPropertyAsync(string id);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RMSResult>> GetPropertyAsync(string id, CancellationToken cancellationToken);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RMSResult>> GetOrganizationAsync(string id);
        Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<RMSResult>> GetOrganizationAsync(string id, CancellationToken cancellationToken);
    }

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum RecentStatusChangeHistoryAction : int {
        [EnumMember(Value = "CREATE")]
        CREATE = 0,
        [EnumMember(Value = "SHARE")]
        SHARE = 1,
        [EnumMember(Value = "ISSUE")]
        ISSUE = 2,
        [EnumMember(Value = "COMPLETE")]
        COMPLETE = 3,
        [EnumMember(Value = "CANCEL")]
        CANCEL = 4,
        [EnumMember(Value = "UNCANCEL")]
        UNCANCEL = 5,
        [EnumMember(Value = "UPDATE")]
        UPDATE = 6,
    }

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum RecentStatusChangeHistoryNewState : int {
        [EnumMember(Value = "DRAFT")]
        DRAFT = 0,
        [EnumMember(Value = "CREATED")]
        CREATED = 1,
        [EnumMember(Value = "SHARED")]
        SHARED = 2,
        [EnumMember(Value = "CANCELLED")]
        CANCELLED = 3,
        [EnumMember(Value = "ISSUED")]
        ISSUED = 4,
        [EnumMember(Value = "COMPLETED")]
        COMPLETED = 5,
        [EnumMember(Value = "EDITING")]
        EDITING = 6,
    }

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum State : int {
        [EnumMember(Value = "DRAFT")]
        DRAFT = 0,
        [EnumMember(Value = "SHARED")]
        SHARED = 1,
        [EnumMember(Value = "MERGED")]
        MERGED = 2,
        [EnumMember(Value = "CANCELLED")]
        CANCELLED = 3,
        [EnumMember(Value = "ISSUED")]
        ISSUED = 4,
        [EnumMember(Value = "VOIDED")]
        VOIDED = 5,
        [EnumMember(Value = "EVIDENCE_PENDING")]
        EVIDENCE_PENDING = 6,
        [EnumMember(Value = "COMPLETED")]
        COMPLETED = 7,
        [EnumMember(Value = "SUBMITTED")]
        SUBMITTED = 8,
        [EnumMember(Value = "CREATED")]
        CREATED = 9,
    }

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum StatusChangeHistoryAction : int {
        [EnumMember(Value = "CREATE")]
        CREATE = 0,
        [EnumMember(Value = "SHARE")]
        SHARE = 1,
        [EnumMember(Value = "MERGE")]
        MERGE = 2,
        [EnumMember(Value = "ISSUE")]
        ISSUE = 3,
        [EnumMember(Value = "COMPLETE")]
        COMPLETE = 4,
        [EnumMember(Value = "EVIDENCE_SUBMITTED")]
        EVIDENCE_SUBMITTED = 5,
        [EnumMember(Value = "SUBMIT")]
        SUBMIT = 6,
        [EnumMember(Value = "CANCEL")]
        CANCEL = 7,
        [EnumMember(Value = "UNCANCEL")]
        UNCANCEL = 8,
        [EnumMember(Value = "VOID")]
        VOID = 9,
        [EnumMember(Value = "UNVOID")]
        UNVOID = 10,
        [EnumMember(Value = "REJECT")]
        REJECT = 11,
        [EnumMember(Value = "UPDATE")]
        UPDATE = 12,
    }

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum StatusChangeHistoryNewState : int {
        [EnumMember(Value = "DRAFT")]
        DRAFT = 0,
        [EnumMember(Value = "SHARED")]
        SHARED = 1,
        [EnumMember(Value = "MERGED")]
        MERGED = 2,
        [EnumMember(Value = "CANCELLED")]
        CANCELLED = 3,
        [EnumMember(Value = "ISSUED")]
        ISSUED = 4,
        [EnumMember(Value = "VOIDED")]
        VOIDED = 5,
        [EnumMember(Value = "EVIDENCE_PENDING")]
        EVIDENCE_PENDING = 6,
        [EnumMember(Value = "COMPLETED")]
        COMPLETED = 7,
        [EnumMember(Value = "SUBMITTED")]
        SUBMITTED = 8,
        [EnumMember(Value = "CREATED")]
        CREATED = 9,
        [EnumMember(Value = "EDITING")]
        EDITING = 10,
    }

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum SystemName : int {
        [EnumMember(Value = "CCResponder")]
        CCResponder = 0,
        [EnumMember(Value = "Flex")]
        Flex = 1,
        [EnumMember(Value = "P1RMS")]
        P1RMS = 2,
        [EnumMember(Value = "CCRecords")]
        CCRecords = 3,
        [EnumMember(Value = "CCCAD")]
        CCCAD = 4,
        [EnumMember(Value = "CCRMS")]
        CCRMS = 5,
        [EnumMember(Value = "VAULT")]
        VAULT = 6,
        [EnumMember(Value = "UNKNOWN")]
        UNKNOWN = 7,
    }
}
