/*
 * Wizard navigation-parameter keys; each text is the constant name prefixed with "Wizard", so
 * Input maps to "WizardInput".
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public static class WizardNavigationParameterNames
{
    public const string Input = "WizardInput";
    public const string Action = "WizardAction";
    public const string TargetFormName = "WizardTargetFormName";
}
