using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Utility.Exceptions;

namespace DRAVEVIO.PCM.ObjectTypes.FI.REM
{
	/// <summary>
	/// Gives the IED its function blocks, each a FUNCTION child, and writes them out again.
	/// </summary>
	public class Import
	{
		/// <summary>
		/// Adds one FUNCTION child per function block "&lt;FunctionID&gt;_&lt;FunctionRevision&gt;".
		/// With fbs null the user picks a configuration file whose non-empty lines are the
		/// function blocks. A mimic file, when given, is kept as the IED's "MimicFile" property.
		/// </summary>
		public void ImportConfiguration(IPCMNavigatorStructureObject nso, string[] fbs, string mimicFilePath)
		{
			try
			{
				if (fbs == null)
				{
					using (OpenFileDialog dialog = new OpenFileDialog())
					{
						// A file that does not exist is reported when it is read.
						dialog.CheckFileExists = false;
						if (dialog.ShowDialog() != DialogResult.OK)
							return;
						fbs = File.ReadAllLines(dialog.FileName);
					}
				}

				IPCMObjectType functionType = (IPCMObjectType)nso.Kernel.GetObjectTypeDescriptorInstance("Function");
				foreach (string line in fbs)
				{
					string functionBlock = line.Trim();
					if (functionBlock == "")
						continue;
					// The revision follows the last "_", as function IDs may hold one too.
					int split = functionBlock.LastIndexOf("_");
					string functionId = functionBlock.Substring(0, split);
					IPCMNavigatorStructureObject function = nso.AddChild(functionId, functionType);
					function.Dso.SetPropertyValue("FunctionID", functionId);
					function.Dso.SetPropertyValue("FunctionRevision", functionBlock.Substring(split + 1));
				}

				if (mimicFilePath != null && mimicFilePath != "")
					nso.Dso.SetPropertyValue("MimicFile", mimicFilePath);
			}
			catch (Exception ex)
			{
				new PCMToolException(Helper.GetInnerErrors(ex));
			}
		}

		/// <summary>
		/// Writes the IED's function blocks one a line to a file the user picks, as
		/// ImportConfiguration reads them.
		/// </summary>
		public void ExportFile(IPCMNavigatorStructureObject nso)
		{
			try
			{
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					if (dialog.ShowDialog() != DialogResult.OK)
						return;

					ArrayList lines = new ArrayList();
					foreach (IPCMNavigatorStructureObject child in nso.GetChildren())
					{
						if (child.Dso.DataStructureObjectType == DataStructureObjectType.FUNCTION)
							lines.Add(child.Dso.GetPropertyValue("FunctionID") + "_" + child.Dso.GetPropertyValue("FunctionRevision"));
					}
					File.WriteAllLines(dialog.FileName, (string[])lines.ToArray(typeof(string)));
				}
			}
			catch (Exception ex)
			{
				new PCMToolException(Helper.GetInnerErrors(ex));
			}
		}
	}
}
