using System.Resources;
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;

namespace DRAVEVIO.PCM.ObjectTypes.FI.PST
{
	/// <summary>
	/// One commonSA:Parameter of a description file.
	/// </summary>
	public class ParameterData : IParameterTypeData
	{
		private string name = "";
		private string caption = "";
		private object value = "";
		private string cases;

		public ParameterData(string cases, string innerXml, ResourceManager resources) : this(cases, innerXml, resources, null)
		{
		}

		/// <summary>
		/// innerXml holds the commonSA:Name and commonSA:Value elements. With an LN, the value
		/// is the LN's own one of the same name where its parameter table has it.
		/// </summary>
		public ParameterData(string cases, string innerXml, ResourceManager resources, IPCMNavigatorStructureObject nso)
		{
			this.cases = cases;
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.LoadXml("<Parameter>" + innerXml + "</Parameter>");
			foreach (XmlNode node in document.DocumentElement.ChildNodes)
			{
				if (node.LocalName == "Name")
					name = node.InnerText;
				else if (node.LocalName == "Value")
					value = node.InnerText;
			}
			caption = MenuBuilder.Map(name, resources);

			if (nso != null && nso.Dso.HasProperty(name, "DRAVEVIOParameterDataPropertyTable"))
				value = nso.Dso.GetPropertyValue(name, "DRAVEVIOParameterDataPropertyTable");
		}

		public string Name { get { return name; } }
		public string Caption { get { return caption; } }
		public object Value { get { return value; } }
		public string Cases { get { return cases; } }
	}
}
