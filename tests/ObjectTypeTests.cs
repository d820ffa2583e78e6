/*
 * Checks what REM543_5 tells the host: its resource texts, tools and accepted parents, the
 * property sheet, the order number kept in step with its parts, the verbs, protocols, dispatchers
 * and type editor. Most tests build the IED through Helpers.CreateIED, where the product string
 * and the data structure type decide which tools, parents, verbs and browsable revisions the
 * object type reports. Values are read and written through the IED's Dso.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.ObjectTypes.FI.REM;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using Xunit;

public class ObjectTypeTests
{
	[Fact]
	public void ObjectTypeFactsComeFromResourcesAndStructure()
	{
		REM543_5 objectType = new REM543_5();
		// Before an IED joins it the object type has no tools; after CreateIED, which replaces
		// objectType through its out parameter, tools and accepted parents follow the structure
		// type.
		Assert.Null(objectType.ObjectTools);
		Assert.Equal("Object type for the REM 543 and REM 545 machine terminals.", objectType.Description);
		Assert.Equal("Machine terminals", objectType.Group);
		Assert.Equal(16, objectType.Icon.Width);

		Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType);
		Assert.Equal(new[] { "PST", "DRHToolPCM600", "Signal Monitoring" }, objectType.ObjectTools);
		Assert.Equal(new[] { DataStructureObjectType.BAY }, objectType.GetAcceptedParentsByType(DataStructureType.PLANT));
		Helpers.CreateIED("PCM600", DataStructureType.COMMUNICATION, out objectType);
		Assert.Equal(new[] { "LNWizard" }, objectType.ObjectTools);
		Assert.Equal(new[] { DataStructureObjectType.SUBNETWORK, DataStructureObjectType.DONGLE, DataStructureObjectType.IED }, objectType.GetAcceptedParentsByType(DataStructureType.COMMUNICATION));
	}

	[Fact]
	public void PropertySheetTakesDisplayNamesAndCategoriesFromResources()
	{
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType);
		PropertyDescriptorCollection properties = objectType.GetProperties(ied);
		// HardwareNumber's display name and category come from resources under its
		// GlobalizedProperty key; RevisionREM543 finds no text, so its name stays as the display
		// name.
		Assert.Equal("Hardware number", properties["HardwareNumber"].DisplayName);
		Assert.Equal("Hardware", properties["HardwareNumber"].Category);
		Assert.Equal("Order number", properties["OrderNumber"].Category);
		// Without a GlobalizedProperty name the property's own name is the key.
		Assert.Equal("IED type", properties["IEDType"].DisplayName);
		Assert.Equal("RevisionREM543", properties["RevisionREM543"].DisplayName);
	}

	[Fact]
	public void EditingOneTokenKeepsTheOrderNumberInStep()
	{
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType);
		Assert.Equal("REM543CM212AAAA", ied.Dso.GetPropertyValue("OrderNumber"));
		// The order number is rebuilt from its parts: characters 1 to 6 hold the type, 7 the
		// revision, 8 the functionality level and 9 to 11 the hardware number, so _214 turns
		// REM543CM212AAAA into REM543CM214AAAA, and level G with revision A then give
		// REM543AG214AAAA.
		ied.Dso.SetPropertyValue("HardwareNumber", REM543_5.HardwareNumberEnum._214);
		Assert.Equal("REM543CM214AAAA", ied.Dso.GetPropertyValue("OrderNumber"));
		ied.Dso.SetPropertyValue("FunctionalityLevel", REM543_5.FunctionalityLevelEnum.G);
		ied.Dso.SetPropertyValue("RevisionREM543", REM543_5.REM543Revision.A);
		Assert.Equal("REM543AG214AAAA", ied.Dso.GetPropertyValue("OrderNumber"));

		// A type owns its hardware numbers, and a hardware number its type.
		ied.Dso.SetPropertyValue("IEDType", REM543_5.REMType.REM545);
		// REM545 does not own 214, so the hardware number moves to _222 and the order number
		// follows.
		Assert.Equal(REM543_5.HardwareNumberEnum._222, ied.Dso.GetPropertyValue("HardwareNumber"));
		Assert.Equal("REM545AG222AAAA", ied.Dso.GetPropertyValue("OrderNumber"));
		ied = Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType);
		ied.Dso.SetPropertyValue("HardwareNumber", REM543_5.HardwareNumberEnum._215);
		// _215 belongs to REM543R, whose order number still begins with REM543.
		Assert.Equal(REM543_5.REMType.REM543R, ied.Dso.GetPropertyValue("IEDType"));
		Assert.Equal("REM543CM215AAAA", ied.Dso.GetPropertyValue("OrderNumber"));
	}

	[Fact]
	public void OrderNumberIsSplitIntoTheProperties()
	{
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType);
		// The reverse direction: REM543BG216AAAB is parsed into revision B, level G, hardware _216
		// and display support B from the last character.
		ied.Dso.SetPropertyValue("OrderNumber", "REM543BG216AAAB");
		Assert.Equal(REM543_5.REM543Revision.B, ied.Dso.GetPropertyValue("RevisionREM543"));
		Assert.Equal(REM543_5.FunctionalityLevelEnum.G, ied.Dso.GetPropertyValue("FunctionalityLevel"));
		Assert.Equal(REM543_5.HardwareNumberEnum._216, ied.Dso.GetPropertyValue("HardwareNumber"));
		Assert.Equal("B", ied.Dso.GetPropertyValue("DisplaySupport").ToString());

		// A partial number of 7 to 14 characters is padded, so its type token still counts.
		ied = Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType);
		ied.Dso.SetPropertyValue("OrderNumber", "REM545X");
		// REM545X, 7 characters long, is padded before parsing, so REM545 is read and the hardware
		// number moves to one REM545 owns, as when the type is set directly.
		Assert.Equal(REM543_5.REMType.REM545, ied.Dso.GetPropertyValue("IEDType"));
		Assert.Equal(REM543_5.HardwareNumberEnum._222, ied.Dso.GetPropertyValue("HardwareNumber"));
	}

	[Fact]
	public void InvalidValuesAreReportedAndSetBack()
	{
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType);
		// An unparsable value is reported with the property's display name, and the property goes
		// back to its previous value, here REM543.
		string reports = Helpers.Reports(() => ied.Dso.SetPropertyValue("IEDType", "rem999"));
		Assert.Contains("Error: rem999 is not a valid value for IED type", reports);
		Assert.Equal(REM543_5.REMType.REM543, ied.Dso.GetPropertyValue("IEDType"));

		// Text naming a type becomes that type.
		ied.Dso.SetPropertyValue("IEDType", "REM545");
		Assert.Equal(REM543_5.REMType.REM545, ied.Dso.GetPropertyValue("IEDType"));

		// A 16-character number is refused; the stored value and the object type's own OrderNumber
		// both keep REM545CM222AAAA, built when the type became REM545.
		reports = Helpers.Reports(() => ied.Dso.SetPropertyValue("OrderNumber", "REM543CM212AAAAA"));
		Assert.Contains("Error: The order number is longer than 15 characters.", reports);
		Assert.Equal("REM545CM222AAAA", ied.Dso.GetPropertyValue("OrderNumber"));
		Assert.Equal("REM545CM222AAAA", objectType.OrderNumber);
	}

	[Fact]
	public void OnlyTheRevisionOfTheTypeIsShown()
	{
		// Frame products set it once, when the IED is created.
		REM543_5 objectType = new REM543_5();
		objectType.IEDType = REM543_5.REMType.REM545;
		// The object type is made without Helpers so IEDType is set before the frame product
		// creates the IED, which fixes the browsable revision from it.
		IPCMNavigatorStructureObject ied = Host.Program.CreateIED("PCMFRAME", System.Globalization.CultureInfo.InvariantCulture, DataStructureType.PLANT, objectType);
		Assert.Equal(new[] { "RevisionREM545" }, BrowsableRevisions(ied));
		ied.Dso.SetPropertyValue("IEDType", REM543_5.REMType.REM543R);
		// After creation the frame product keeps RevisionREM545 shown although the type is now
		// REM543R.
		Assert.Equal(new[] { "RevisionREM545" }, BrowsableRevisions(ied));

		// The older products switch it on each change of type.
		ied = Helpers.CreateIED("CET_SPAZC40X", DataStructureType.PLANT, out objectType);
		Assert.Equal(new[] { "RevisionREM543" }, BrowsableRevisions(ied));
		ied.Dso.SetPropertyValue("IEDType", REM543_5.REMType.REM543R);
		Assert.Equal(new[] { "RevisionREM543R" }, BrowsableRevisions(ied));
	}

	private static string[] BrowsableRevisions(IPCMNavigatorStructureObject ied)
	{
		System.Collections.ArrayList names = new System.Collections.ArrayList();
		foreach (PropertySpec spec in ied.Dso.GetPropertyTable().Properties)
		{
			// Only Revision properties are counted, and only those whose attributes include
			// Browsable(true).
			if (spec.Name.StartsWith("Revision") && new AttributeCollection(spec.Attributes).Contains(BrowsableAttribute.Yes))
				names.Add(spec.Name);
		}
		return (string[])names.ToArray(typeof(string));
	}

	[Theory]
	[InlineData("PCM600", DataStructureType.PLANT, "Import configuration (hidden)|Export configuration|Configuration wizard")]
	[InlineData("PCMFRAME", DataStructureType.COMMUNICATION, "Export configuration|Configuration wizard")]
	[InlineData("COM_610", DataStructureType.PLANT, "Import configuration|Export configuration")]
	public void VerbsDependOnProductAndStructure(string product, DataStructureType structure, string expected)
	{
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED(product, structure, out objectType);
		// Each verb is listed in order by its text, hidden ones marked, so one string fixes which
		// verbs exist and whether they show.
		Assert.Equal(expected, string.Join("|", objectType.GetVerbs(ied).ConvertAll(verb => verb.Text + (verb.Visible ? "" : " (hidden)"))));
	}

	[Fact]
	public void OnlyLonTransfersFiles()
	{
		PCMProtocolDefinition[] protocols = new REM543_5().SupportedProtocols;
		// SPA comes first without file transfer, LON second with it.
		Assert.Equal("SPA None|LON Supported", protocols[0].Name + " " + protocols[0].FileTransfer + "|" + protocols[1].Name + " " + protocols[1].FileTransfer);
	}

	[Fact]
	public void DispatchersAreHandedOut()
	{
		REM543_5 objectType = new REM543_5();
		Assert.IsType<DRAVEVIO.PCM.DRCON.DRCommDispatcherMedrec16>(objectType.GetDRDispatcher());
		Assert.IsType<DRAVEVIO.FI.SignalMonitoringDispatcher.SignalMonitoringDispatcher>(objectType.GetSignalMonitoringDispatcher());
		Assert.IsType<DRAVEVIO.PCM.ObjectTypes.FI.ParameterDispatcher.ParameterDispatcher>(objectType.GetParameterDispatcher());
		Assert.IsType<DRAVEVIO.PCM.ObjectTypes.FI.ObjectTypeWizard.ObjectTypeWizardMain>(objectType.GetConfigurationWizard());
	}

	[Fact]
	public void TypeEditorReturnsTheValuePicked()
	{
		UITypeEditorFake picker = new UITypeEditorFake();
		// The editor is found through REMType's editor attribute; the fake service picks the
		// list's last item, so REM545R must be the last entry, and it replaces the starting
		// REM543.
		ListboxEditor editor = (ListboxEditor)TypeDescriptor.GetEditor(typeof(REM543_5.REMType), typeof(ListboxEditor));
		Assert.Equal(REM543_5.REMType.REM545R, editor.EditValue(null, picker, REM543_5.REMType.REM543));
	}

	/// <summary>
	/// The property grid's drop-down service: the user picks the last item of the list.
	/// </summary>
	private class UITypeEditorFake : IServiceProvider, IWindowsFormsEditorService
	{
		public object GetService(Type serviceType)
		{
			// The editor asks for the drop-down service; any other service is absent.
			return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
		}

		public void DropDownControl(Control control)
		{
			ListBox list = (ListBox)control;
			// Selecting the last item and returning at once plays the user's pick without blocking
			// the test.
			list.SelectedIndex = list.Items.Count - 1;
		}

		public void CloseDropDown()
		{
		}

		public DialogResult ShowDialog(Form dialog)
		{
			return DialogResult.None;
		}
	}
}
