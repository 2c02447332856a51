/*
 * Builds the forms used to edit an incident's details and its location, to add or edit involved
 * vehicles and persons, and to set a unit's status. Each incident form is built from an existing
 * incident. Vehicle and person forms also take an optional existing entry, and the unit status
 * form takes an optional update whose values prefill it. Types are written with
 * namespace-qualified names because this file imports no namespaces.
 */
namespace Pelravel.Responder.Cad.Services.Services;

/// <summary>
/// Vehicle, person and update arguments default to null, so calls may omit them; what a form holds
/// in that case depends on the implementation.
/// </summary>
public interface ICadFormFactory
{

    /// <summary>
    ///Creates a incident details Form from the given incident
    /// </summary>
    /// <param name="incident">incident used to initiate the task</param>
    /// <returns>ICadIncidentDetailsForm</returns>
    public Models.Forms.ICadIncidentDetailsForm CreateEditIncidentDetailForm(Models.Incident.ICadIncident incident);

    /// <summary>
    /// Creates a vehicle form from the given incident
    /// </summary>
    /// <param name="incident">incident used to initiate the task</param>
    /// <param name="vehicle">the vehicle to add to the form</param>
    /// <returns>ICadInvolvedVehicleForm</returns>
    public Models.Forms.ICadInvolvedVehicleForm CreateVehicleForm(Models.Incident.ICadIncident incident, Models.Incident.ICadIncidentInvolvedVehicle vehicle = null);

    /// <summary>
    /// Creates a person form from the given incident
    /// </summary>
    /// <param name="incident">incident used to initiate the task</param>
    /// <param name="person">the person to add to the form</param>
    /// <returns>ICadInvolvedPersonForm</returns>
    public Models.Forms.ICadInvolvedPersonForm CreatePersonForm(
        Models.Incident.ICadIncident incident,
        Models.Incident.ICadIncidentInvolvedPerson person = null);

    /// <summary>
    /// Creates a Edit Location Details Form from the given incident
    /// </summary>
    /// <param name="incident">incident used to initiate the task</param>
    /// <returns>ICadIncidentAddressForm</returns>
    public Models.Forms.ICadIncidentAddressForm CreateEditLocationForm(Models.Incident.ICadIncident incident);

    /// <summary>
    /// Creates a Unit Status Form
    /// </summary>
    /// <param name="updateInfo">Optional field to provide default values to the form</param>
    /// <returns>ICadUnitStatusForm</returns>
    public Models.Forms.ICadUnitStatusForm CreateUnitStatusForm(Core.GatewayClients.Generated.Cad.UnitStatusUpdate updateInfo = null);
}
