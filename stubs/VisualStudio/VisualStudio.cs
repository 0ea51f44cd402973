// Stand-in for Visual Studio, the host that loads the wizard when a project is made from the
// add-in template; ProjectStandIn plays the new project, its VSProject2 and its References.
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using SolidWorksToolsWizard;
using VSLangProj;
using VSLangProj80;

namespace VisualStudio
{
	/// <summary>
	/// Plays a Visual Studio project through a RealProxy that answers only get_Object,
	/// get_References and Add, logging added paths in one shared list; unlike the real objects, any
	/// other member throws NotImplementedException.
	/// </summary>
	public class ProjectStandIn : RealProxy
	{
		public readonly List<string> References;

		public ProjectStandIn(Type type, List<string> references) : base(type)
		{
			References = references;
		}

		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage)message;
			object result = null;
			if (call.MethodName == "get_Object")
				result = new ProjectStandIn(typeof(VSProject2), References).GetTransparentProxy();
			else if (call.MethodName == "get_References")
				result = new ProjectStandIn(typeof(References), References).GetTransparentProxy();
			else if (call.MethodName == "Add")
				References.Add((string)call.Args[0]);
			else
				return new ReturnMessage(new NotImplementedException(call.MethodName), call);
			return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
		}
	}

	static class Program
	{
		static void Main()
		{
			AddInWizard wizard = new AddInWizard();
			Dictionary<string, string> replacements = new Dictionary<string, string>();
			wizard.RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]);
			foreach (KeyValuePair<string, string> replacement in replacements)
				Console.WriteLine(replacement.Key + " = " + replacement.Value);

			ProjectStandIn project = new ProjectStandIn(typeof(Project), new List<string>());
			wizard.ProjectFinishedGenerating((Project)project.GetTransparentProxy());
			wizard.RunFinished();
			foreach (string reference in project.References)
				Console.WriteLine(reference);
		}
	}
}
