/*
 * Reads options and Name=Value settings from the command line, then uses CreateIED to put one
 * REM543_5 IED under a bay or a LON subnetwork. It prints the object type's descriptions and the
 * IED's browsable properties. Each setting then goes into the IED's Dso and the properties are
 * printed again, and the requested verbs are clicked. Last it prints the IED's function children
 * with their parameters and menus, and the type's documents, cultures and communication texts.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools;

namespace Host
{
	/// <summary>
	/// Does the host program's part: loads the REM543_5 object type into the stand-in kernel,
	/// puts one IED in a structure and shows what the object type gives it.
	/// Host.exe [--product ID] [--culture NAME] [--structure PLANT|COMMUNICATION] [--verb TEXT]... [Name=Value]...
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Windows Forms dialogs, such as those Import opens, need the single-threaded apartment
		/// this gives Main's thread.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// PCM600 is one of the two product IDs for which AddChild also calls
			// InitializePropertyAttributes on the new IED.
			string product = "PCM600";
			CultureInfo culture = CultureInfo.InvariantCulture;
			DataStructureType structure = DataStructureType.PLANT;
			ArrayList verbTexts = new ArrayList();
			ArrayList settings = new ArrayList();
			// Each option takes the next argument through ++index, so an option given last throws
			// IndexOutOfRangeException, and any other argument, unknown options included, counts
			// as a setting.
			for (int index = 0; index < args.Length; index++)
			{
				if (args[index] == "--product")
					product = args[++index];
				else if (args[index] == "--culture")
					culture = new CultureInfo(args[++index]);
				else if (args[index] == "--structure")
					structure = (DataStructureType)Enum.Parse(typeof(DataStructureType), args[++index], true);
				else if (args[index] == "--verb")
					verbTexts.Add(args[++index]);
				else
					settings.Add(args[index]);
			}

			// This is the same instance that CreateIED registers, so the calls below see the state
			// its Initialize set up.
			REM543_5 objectType = new REM543_5();
			IPCMNavigatorStructureObject ied = CreateIED(product, culture, structure, objectType);
			Console.WriteLine("Caption: " + objectType.Caption);
			Console.WriteLine("Description: " + objectType.Description);
			Console.WriteLine("Group: " + objectType.Group);
			Console.WriteLine("Icon: " + objectType.Icon.Width + "x" + objectType.Icon.Height);
			Console.WriteLine("ObjectTools: " + string.Join(", ", objectType.ObjectTools));
			foreach (PCMProtocolDefinition protocol in objectType.SupportedProtocols)
				Console.WriteLine("Protocol: " + protocol.Name + " " + protocol.Priority + " " + protocol.Version + " " + protocol.FileTransfer + " " + protocol.ParameterAccess);
			PrintProperties(ied);

			foreach (string setting in settings)
			{
				// The text goes through the property type's converter, or as it is where that fails.
				string name = setting.Substring(0, setting.IndexOf('='));
				// The name ends at the first '=', so "A=b=c" sets A to "b=c", and an argument with
				// no '=' makes the Substring above throw.
				object value = setting.Substring(name.Length + 1);
				// The spec comes from the default table only, so for a name not found there the
				// value stays a string.
				PropertySpec spec = ied.Dso.GetPropertySpec(name);
				try
				{
					// The invariant culture is used whatever --culture says, so a decimal is
					// written "1.5".
					if (spec != null)
						value = TypeDescriptor.GetConverter(spec.Type).ConvertFromInvariantString((string)value);
				}
				catch
				{
				}
				Console.WriteLine("Set " + setting);
				ied.Dso.SetPropertyValue(name, value);
				// Printing again shows what the set value changed, including anything the object
				// type's PropertyChange hook did.
				PrintProperties(ied);
			}

			foreach (PCMVerb verb in objectType.GetVerbs(ied))
				Console.WriteLine("Verb: " + verb.Text + (verb.Visible ? "" : " (hidden)"));
			foreach (string text in verbTexts)
			{
				// The verbs are asked for again for each text, so a click sees the verbs as
				// earlier clicks left them, and every visible verb with that text is clicked.
				foreach (PCMVerb verb in objectType.GetVerbs(ied))
				{
					if (verb.Visible && verb.Text == text)
					{
						Console.WriteLine("Click: " + text);
						verb.PerformClick(ied);
					}
				}
			}

			foreach (IPCMNavigatorStructureObject function in ied.GetChildren())
			{
				// A child that Import made from the line "A_B_2" prints as "A_B A_B_2", since the
				// revision is split off at the last "_".
				Console.WriteLine("Function: " + function.Caption + " " + function.Dso.GetPropertyValue("FunctionID") + "_" + function.Dso.GetPropertyValue("FunctionRevision"));
				IParameterTypeData[] parameters = objectType.GetParameters(function);
				if (parameters != null)
				{
					foreach (IParameterTypeData parameter in parameters)
						Console.WriteLine("  Parameter: " + parameter.Name + " \"" + parameter.Caption + "\" = " + parameter.Value);
				}
				IParameterMenu menu = objectType.GetMenu(function);
				if (menu != null)
					Console.WriteLine("  Menu: " + menu.Caption);
			}
			foreach (PCMDocumentVerb verb in objectType.GetDocumentVerbs(ied))
				Console.WriteLine("Document: " + verb.Text + " " + verb.Path);
			foreach (CultureInfo supported in objectType.GetSupportedCultures())
				Console.WriteLine("Culture: " + supported.Name);
			// English where the user's culture names no language.
			Hashtable descriptions = objectType.GetCommunicationEventDescriptions(culture.Name == "" ? new CultureInfo("en") : culture, "IEC");
			// Hashtable order is not defined, so the lines may come out in any order.
			foreach (DictionaryEntry entry in descriptions)
				Console.WriteLine("Communication: " + entry.Key + " = " + entry.Value);
		}

		/// <summary>
		/// Registers the object types in a kernel of the product, with the user's culture in its
		/// user management, and adds an IED of the object type under a bay (plant) or a LON
		/// subnetwork (communication) of a project.
		/// </summary>
		public static IPCMNavigatorStructureObject CreateIED(string product, CultureInfo culture, DataStructureType structure, IPCMObjectType objectType)
		{
			PCMKernel kernel = new PCMKernel(product);
			// The tool is registered before the object type, so it is there when
			// RegisterObjectType calls Initialize.
			kernel.RegisterTool("UMS", new PCMUserManagement(culture));
			kernel.RegisterObjectType(objectType);
			PCMObjectType project = new PCMObjectType("Project", DataStructureObjectType.PROJECT);
			PCMObjectType parent = structure == DataStructureType.PLANT ? new PCMObjectType("Bay", DataStructureObjectType.BAY) : new PCMObjectType("LON Subnetwork", DataStructureObjectType.SUBNETWORK);
			// Import finds the function type by the name "Function".
			foreach (IPCMObjectType type in new IPCMObjectType[] { project, parent, new PCMObjectType("Function", DataStructureObjectType.FUNCTION), new PCMObjectType("LN", DataStructureObjectType.LN) })
				kernel.RegisterObjectType(type);

			kernel.Navigator.ActiveStructure = new PCMNavigatorStructureObject(kernel, structure, "Project", project, null);
			// The parent takes its type's name as its caption, and each AddChild builds the
			// child's Dso from its type's writable properties.
			return kernel.Navigator.ActiveStructure.AddChild(parent.Name, parent).AddChild("IED", objectType);
		}

		private static void PrintProperties(IPCMNavigatorStructureObject ied)
		{
			foreach (PropertySpec spec in ied.Dso.GetPropertyTable().Properties)
			{
				AttributeCollection attributes = new AttributeCollection(spec.Attributes);
				// AttributeCollection gives each attribute's Default where a spec lacks it, and
				// that Default is browsable, so specs added by SetPropertyValue without attributes
				// are printed too.
				if (((BrowsableAttribute)attributes[typeof(BrowsableAttribute)]).Browsable)
					Console.WriteLine("  " + ((CategoryAttribute)attributes[typeof(CategoryAttribute)]).Category + " / " + ((DisplayNameAttribute)attributes[typeof(DisplayNameAttribute)]).DisplayName + " = " + ied.Dso.GetPropertyValue(spec.Name));
			}
		}
	}
}
