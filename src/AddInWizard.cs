#define BETA
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using System.Windows.Forms;
using VSLangProj80;

namespace SolidWorksToolsWizard
{
	public enum PathState { swPathFound, oemPathFound, noPathFound };

	public class AddInWizard : Microsoft.VisualStudio.TemplateWizard.IWizard
	{

#region win32 regKey declarations

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int RegQueryValueEx(UIntPtr hKey, [MarshalAs(UnmanagedType.LPWStr)] string lpValueName, int lpReserved, out uint lpType, System.Text.StringBuilder lpData, ref uint lpcbData);

		[DllImport("advapi32.dll", CharSet = CharSet.Auto)]
		public static extern Int32 RegOpenKeyEx( UIntPtr hKey, string subKey, Int32 ulOptions, Int32 samDesired, out UIntPtr hkResult);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern Int32 RegCloseKey(UIntPtr hKey);

		public static UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)0x80000002;
		public static UIntPtr HKEY_CURRENT_USER = (UIntPtr)0x80000001;
		public static UIntPtr HKEY_CLASSES_ROOT = (UIntPtr)0x80000000;

		public static Int32 KEY_WOW64_32KEY = 0x0200;
		public static Int32 KEY_WOW64_64KEY = 0x0100;
		public static Int32 KEY_READ = 0x20019;

		[DllImport("advapi32.dll", SetLastError = true)]
		static extern int RegDisableReflectionKey(IntPtr hBase);

		[DllImport("advapi32.dll", SetLastError = true)]
		static extern int RegEnableReflectionKey(IntPtr hBase);  

#endregion

		public void BeforeOpeningFile(EnvDTE.ProjectItem projectItem)
		{
		}

		public void ProjectFinishedGenerating(Project project)
		{
			//get relavent VS project object (assumed CSharp for now)
			VSProject2 proj = (VSProject2)project.Object;

			//get SW path
			string swPath = "";
			PathState pathState = GetSWPath(out swPath);
			if (pathState != PathState.noPathFound)
			{
				swPath = ParseSWPath(swPath);

				try
				{
					//add references to Templete Project
					proj.References.Add(swPath + "\\SolidWorks.Interop.sldworks.dll");
					proj.References.Add(swPath + "\\SolidWorks.Interop.swpublished.dll");
					proj.References.Add(swPath + "\\SolidWorks.Interop.swconst.dll");
					proj.References.Add(swPath + "\\SolidWorksTools.dll");
				}
				catch (Exception e)
				{
					#if BETA
					Debug.Fail(e.ToString());
					#endif
					MessageBox.Show("Could not add SolidWorks references.\n\n" + e.Message + "\n\n You will have to manually add SolidWorks references", "SW template");
				}
			}
			else
			{
				MessageBox.Show("Could not find SolidWorks installation.\n\n You will have to manually add SolidWorks references", "SW template");
			}

			proj = null;
		}

		public void ProjectItemFinishedGenerating(EnvDTE.ProjectItem projectItem)
		{
		}

		public void RunFinished()
		{
		}

		public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
		{
			//get SW path (for "$swExe$" parameter)
			string swPath = "";
			PathState pathState = GetSWPath(out swPath);
			if (pathState != PathState.noPathFound)
			{
				swPath = ParseSWPath(swPath);
				replacementsDictionary.Add("$swExe$", swPath + "\\SldWorks.exe");

				#if BETA
				Debug.WriteLine(swPath + "\\SldWorks.exe");
				#endif
			}

		}

		public bool ShouldAddProjectItem(string filePath)
		{
			return true;
		}

#region helper methods

		/// <summary>
		/// Get SolidWorks installtion Path
		/// </summary>
		/// <param name="Path">full name of SolidWorks.exe (including Path)</param>
		/// <returns>errorState</returns>
		private PathState GetSWPath(out String Path)
		{
			PathState errorState = PathState.noPathFound;
			Path = "";

			try
			{
				errorState = FindPath(out Path, KEY_WOW64_64KEY);
				if (errorState == PathState.noPathFound)
				{
					errorState = FindPath(out Path, 0);
				}
			}
			catch (Exception)
			{
			}
			return errorState;
		}

		private PathState FindPath(out String Path, Int32 option)
		{
			PathState errorState = PathState.noPathFound;
			Path = "";
			UIntPtr dllPtr = UIntPtr.Zero;
			RegOpenKeyEx(HKEY_CLASSES_ROOT, @"SldWorks.Application\CLSID", 0, KEY_READ, out dllPtr);
			if (dllPtr != UIntPtr.Zero)
			{
				string CLSID;
				uint lpcbData = 1024;
				uint lpType;
				StringBuilder lpData = new StringBuilder((int)lpcbData);
				RegQueryValueEx(dllPtr, String.Empty, 0, out lpType, lpData, ref lpcbData);

				CLSID = lpData.ToString();
				RegCloseKey(dllPtr);
				dllPtr = UIntPtr.Zero;

				RegOpenKeyEx(HKEY_CLASSES_ROOT, @"CLSID\" + CLSID + @"\LocalServer32", 0, KEY_READ + option, out dllPtr);

				lpcbData = 1024;
				lpData = new StringBuilder((int)lpcbData);
				RegQueryValueEx(dllPtr, String.Empty, 0, out lpType, lpData, ref lpcbData);

				RegCloseKey(dllPtr);
				dllPtr = UIntPtr.Zero;

				Path = lpData.ToString();
				if (File.Exists(Path))
					errorState = PathState.swPathFound;
			}
			else
			{
				RegOpenKeyEx(HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx\SolidWorks", 0, KEY_READ + option, out dllPtr);
				if (dllPtr != UIntPtr.Zero)
				{
					uint lpcbData = 1024;
					uint lpType;
					StringBuilder lpData = new StringBuilder((int)lpcbData);
					RegQueryValueEx(dllPtr, String.Empty, 0, out lpType, lpData, ref lpcbData);

					RegCloseKey(dllPtr);
					dllPtr = UIntPtr.Zero;

					Path = lpData.ToString();
					Path = Path + @"sldworks.exe";
					if (File.Exists(Path))
						errorState = PathState.oemPathFound;
				}
			}

			return errorState;
		}

		private String ParseSWPath(string swPath)
		{
			int BSlash = 0;

			BSlash = swPath.LastIndexOf(@"\", swPath.Length - 1);
			return swPath.Substring(0, BSlash + 1);
		}


#endregion

	}
}
