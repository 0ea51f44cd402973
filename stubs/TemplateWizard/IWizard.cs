// Stand-in for Visual Studio's template-wizard interface assembly, which no package
// registry reachable here serves: the run kinds and the six members a wizard implements.
using System.Collections.Generic;

namespace Microsoft.VisualStudio.TemplateWizard
{
	public enum WizardRunKind { AsNewItem, AsNewProject, AsMultiProject };

	public interface IWizard
	{
		void BeforeOpeningFile(EnvDTE.ProjectItem projectItem);
		void ProjectFinishedGenerating(EnvDTE.Project project);
		void ProjectItemFinishedGenerating(EnvDTE.ProjectItem projectItem);
		void RunFinished();
		void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);
		bool ShouldAddProjectItem(string filePath);
	}
}
