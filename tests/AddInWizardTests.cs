using System.Collections.Generic;
using Microsoft.VisualStudio.TemplateWizard;
using SolidWorksToolsWizard;
using Xunit;

public class AddInWizardTests
{
	[Fact]
	public void RunStartedWithoutInstallLeavesSwExeOut()
	{
		Dictionary<string, string> replacements = new Dictionary<string, string>();
		new AddInWizard().RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]);
		Assert.False(replacements.ContainsKey("$swExe$"));
	}
}
