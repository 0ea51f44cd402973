/*
 * Tests the add-in wizard against a temporary folder tree, named by REGISTRY_DIR, that stands for
 * the registry, plus an install folder holding an empty sldworks.exe. Each test writes the keys it
 * needs, runs the wizard, then checks the $swExe$ replacement or the references recorded by
 * ProjectStandIn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using SolidWorksToolsWizard;
using VisualStudio;
using Xunit;

// REGISTRY_DIR is one per process: these tests stay in one class, which runs one at a time
public class AddInWizardTests
{
	const string OemKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx\SolidWorks";
	/// <summary>
	/// Fresh GUID-named folders for each test instance keep keys written by one test away from
	/// another.
	/// </summary>
	readonly string registry = Path.GetTempPath() + Guid.NewGuid();
	readonly string install = Path.GetTempPath() + Guid.NewGuid();
	readonly string folder;

	public AddInWizardTests()
	{
		Directory.CreateDirectory(registry);
		Directory.CreateDirectory(install);
		File.WriteAllText(install + "/sldworks.exe", "");
		Environment.SetEnvironmentVariable("REGISTRY_DIR", registry);
		// The install path gets backslashes and a trailing backslash; the asserts expect a second
		// backslash before each file name.
		folder = install.Replace('/', '\\') + "\\";
	}

	void WriteKey(string key, string value)
	{
		// Each key maps to nested folders, one per backslash-separated part, and its default value
		// goes in a file named "@".
		string path = registry + "/" + key.Replace('\\', '/');
		Directory.CreateDirectory(path);
		File.WriteAllText(path + "/@", value);
	}

	void RegisterClsid()
	{
		// The ProgID points to a CLSID whose LocalServer32 value names sldworks.exe in the install
		// folder.
		WriteKey(@"HKEY_CLASSES_ROOT\SldWorks.Application\CLSID", "{1}");
		WriteKey(@"HKEY_CLASSES_ROOT\CLSID\{1}\LocalServer32", folder + "sldworks.exe");
	}

	Dictionary<string, string> RunStarted()
	{
		Dictionary<string, string> replacements = new Dictionary<string, string>();
		new AddInWizard().RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]);
		return replacements;
	}

	[Fact]
	public void RunStartedWithoutInstallLeavesSwExeOut()
	{
		Assert.False(RunStarted().ContainsKey("$swExe$"));
	}

	[Fact]
	public void RunStartedFindsInstallThroughClsid()
	{
		RegisterClsid();
		Assert.Equal(folder + "\\SldWorks.exe", RunStarted()["$swExe$"]);
	}

	[Fact]
	public void RunStartedFindsInstallThroughOemKey()
	{
		WriteKey(OemKey, folder);
		Assert.Equal(folder + "\\SldWorks.exe", RunStarted()["$swExe$"]);
	}

	[Fact]
	public void RunStartedWithoutExecutableLeavesSwExeOut()
	{
		RegisterClsid();
		WriteKey(OemKey, folder);
		// Both keys are left pointing at an install folder that no longer exists.
		Directory.Delete(install, true);
		Assert.False(RunStarted().ContainsKey("$swExe$"));
	}

	[Fact]
	public void ProjectFinishedGeneratingAddsTheFourReferences()
	{
		RegisterClsid();
		ProjectStandIn project = new ProjectStandIn(typeof(Project), new List<string>());
		new AddInWizard().ProjectFinishedGenerating((Project)project.GetTransparentProxy());
		Assert.Equal(new[] { folder + "\\SolidWorks.Interop.sldworks.dll", folder + "\\SolidWorks.Interop.swpublished.dll",
			folder + "\\SolidWorks.Interop.swconst.dll", folder + "\\SolidWorksTools.dll" }, project.References);
	}
}
