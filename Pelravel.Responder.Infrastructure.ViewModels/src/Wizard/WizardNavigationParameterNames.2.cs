namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public static class WizardNavigationParameterNames
{
	public const string Input = "WizardInput";
	public const string Action = "WizardAction";
	public const string TargetFormName = "WizardTargetFormName";
}
