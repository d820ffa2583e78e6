using System.Resources;
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;

namespace DRAVEVIO.PCM.ObjectTypes.FI.PST
{
	/// <summary>
	/// Builds the menu tree of a description file from its commonSA:Menu elements.
	/// </summary>
	public class MenuBuilder
	{
		/// <summary>
		/// The root menu; an empty document gives a menu with the caption "".
		/// </summary>
		public IParameterMenu GetMenu(XmlDocument document, ResourceManager resources)
		{
			XmlNodeList menus = document.GetElementsByTagName("commonSA:Menu");
			if (menus.Count == 0)
				return new ParameterMenu();
			return Build((XmlElement)menus[0], resources);
		}

		private ParameterMenu Build(XmlElement element, ResourceManager resources)
		{
			ParameterMenu menu = new ParameterMenu();
			menu.Caption = Map(element.GetAttribute("caption"), resources);
			foreach (XmlNode child in element.ChildNodes)
			{
				if (child.Name == "commonSA:Menu")
					menu.SubMenus.Add(Build((XmlElement)child, resources));
				else if (child.Name == "commonSA:Parameter" && child["commonSA:Name"] != null)
					menu.ParameterNames.Add(child["commonSA:Name"].InnerText);
			}
			return menu;
		}

		/// <summary>
		/// The text of a key in the resources; the key itself with no resources or no such key.
		/// </summary>
		internal static string Map(string key, ResourceManager resources)
		{
			string text = resources == null ? null : resources.GetString(key);
			return text == null ? key : text;
		}
	}
}
