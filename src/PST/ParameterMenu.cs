/*
 * A menu node as MenuBuilder builds it: a caption and two lists, filled in document order, which
 * are made once and returned by reference so callers add to them directly.
 */
using System.Collections;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;

namespace DRAVEVIO.PCM.ObjectTypes.FI.PST
{
	public class ParameterMenu : IParameterMenu
	{
		private string caption = "";
		private ArrayList subMenus = new ArrayList();
		private ArrayList parameterNames = new ArrayList();

		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		public ArrayList SubMenus { get { return subMenus; } }
		public ArrayList ParameterNames { get { return parameterNames; } }
	}
}
