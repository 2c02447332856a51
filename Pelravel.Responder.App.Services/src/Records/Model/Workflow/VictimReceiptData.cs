/*
 * Gathers the data for a victim receipt from one victim composite field and the form it belongs
 * to. At construction, email and telephone are each settled once by counting the victim's valid
 * text fields bound to that item. A single valid field is picked outright, while two or more ask
 * the user to choose. SetEmail, SetTelephone and the Reset methods later override that outcome.
 * The case number, the contact strings and the portal permission are read from fields again on
 * each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

public class VictimReceiptData : IVictimReceiptData
{
    private bool _requiresEmailChoice;
    private ITextField? _emailField;
    private bool _requiresTelephoneChoice;
    private ITextField? _telephoneField;

    public VictimReceiptData(ICompositeField victim)
    {
        Victim = victim;
        // Form is null when the victim's root node is not an IForm.
        Form = victim.RootNode as IForm;

        // The out arguments write the backing fields directly, which is why these are fields
        // rather than auto-properties.
        RequiresChoiceOrSelectOnly(WorkflowBindingItem.VictimEmail,
            field => field.ContainsValidEmail(),
            out _emailField,
            out _requiresEmailChoice);
        RequiresChoiceOrSelectOnly(WorkflowBindingItem.VictimTelephone,
            field => field.ContainsValidTelephone(),
            out _telephoneField,
            out _requiresTelephoneChoice);
    }

    public IForm Form { get; }
    public ICompositeField Victim { get; }
    public bool RequiresEmailChoice => _requiresEmailChoice;
    public ITextField? EmailField => _emailField;
    public bool RequiresTelephoneChoice => _requiresTelephoneChoice;
    public ITextField? TelephoneField => _telephoneField;
    public IReadOnlyList<IPrimitiveField> VictimFields => Victim.GetChildWorkflowFields(WorkflowBindingItem.ReceiptVictimData);

    public IPrimitiveField? CaseNumberField => Form.GetWorkflowField(WorkflowBindingItem.CaseNumber);

    public IPrimitiveField? IncidentNumber => Form.GetWorkflowField(WorkflowBindingItem.IncidentNumber);

    public IReadOnlyList<IPrimitiveField> IncidentFields => Form.GetWorkflowFields(WorkflowBindingItem.ReceiptFormData);

    public bool IsWebPortalReceiptAllowed => DetermineIfWebPortalReceiptAllowed();
    public string? CaseNumber => CaseNumberField?.ToDisplayValue();
    public string? Email => EmailField?.ToDisplayValue();
    public string? Id { get; set; }
    public string? Telephone => TelephoneField?.ToDisplayValue();
    public bool UseEmail { get; set; }
    public bool UseWebPortal { get; set; }

    private void RequiresChoiceOrSelectOnly(WorkflowBindingItem item,
        Func<ITextField, bool> isValidField,
        out ITextField? firstField,
        out bool requiresChoice)
    {
        // Only text fields that pass the validator count. A victim with one valid and one invalid
        // email still gets the valid one, with no choice needed.
        var contactItems = Victim.GetChildWorkflowFields(item)
            .OfType<ITextField>()
            .Where(isValidField).ToList();
        // Zero valid fields give no field and no choice, and one gives that field. Two or more
        // give no field and require a choice; for example, three valid phones give null and true.
        requiresChoice = contactItems.Count > 1;
        firstField = contactItems.Count == 1
            ? contactItems.FirstOrDefault()
            : null;
    }

    private bool DetermineIfWebPortalReceiptAllowed()
    {
        // The victim's own boolean field takes precedence, and the form-level field is used only
        // when the victim has none.
        var receiptAllowedField = Victim.GetChildWorkflowFields(WorkflowBindingItem.IsWebPortalReceiptAllowed)
                                  .OfType<IBooleanField>()
                                  .FirstOrDefault()
                                  ?? Form.GetWorkflowFields(WorkflowBindingItem.IsWebPortalReceiptAllowed)
                                      .OfType<IBooleanField>()
                                      .FirstOrDefault();
        // A missing field and a null value both count as not allowed.
        return receiptAllowedField?.Value == true;
    }

    public void SetEmail(ITextField email)
    {
        // Picking a field ends the need for a choice.
        _emailField = email;
        _requiresEmailChoice = false;
    }

    public void ResetEmail()
    {
        // Reset asks for a choice again even when one or no valid field existed at construction.
        _emailField = null;
        _requiresEmailChoice = true;
    }

    public void SetTelephone(ITextField telephone)
    {
        _telephoneField = telephone;
        _requiresTelephoneChoice = false;
    }

    public void ResetTelephone()
    {
        _telephoneField = null;
        _requiresTelephoneChoice = true;
    }
}
