/*
 * Tests how REM543_5 reads parameter descriptions, menus, event and parameter texts and documents
 * from folders beside the dll, laid out as Parameters or Communication, Language Support,
 * language, standard, and as Documents, language, standard. Files a test needs are written through
 * Folder, which records the language folder so Dispose deletes it. The culture given when the IED
 * is created picks the language folder, fi for fi-FI; a language without files falls back to
 * English and reports it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Resources;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using Xunit;

public class ParameterTests : IDisposable
{
	/// <summary>
	/// Parameter table in which a logical node keeps its function ID, revision and parameter
	/// values.
	/// </summary>
	private const string Table = "DRAVEVIOParameterDataPropertyTable";
	private ArrayList written = new ArrayList();

	public void Dispose()
	{
		foreach (string folder in written)
		{
			// A folder can be gone already, for example when the same parent was recorded twice.
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}
	}

	/// <summary>
	/// A folder beside the dll, removed after the test with its parent, the language folder.
	/// </summary>
	private string Folder(params string[] parts)
	{
		string folder = Path.Combine(Helpers.BinDirectory, Path.Combine(parts));
		Directory.CreateDirectory(folder);
		// The parent is recorded, so for Parameters/Language Support/fi/IEC the whole fi folder
		// goes in Dispose.
		written.Add(Path.GetDirectoryName(folder));
		return folder;
	}

	private static void WriteResources(string file, params string[] keysAndTexts)
	{
		using (ResourceWriter writer = new ResourceWriter(file))
		{
			// Arguments alternate key and text, so each step reads one pair.
			for (int index = 0; index < keysAndTexts.Length; index += 2)
				writer.AddResource(keysAndTexts[index], keysAndTexts[index + 1]);
		}
	}

	private void WriteFinnishTexts()
	{
		// Finnish texts for the menu caption, keyed by the function ID, and for StartCurrent of
		// function block NOC3Low_A.
		WriteResources(Path.Combine(Folder("Parameters", "Language Support", "fi", "IEC"), "NOC3Low_A.resources"), "NOC3Low", "Ylivirta, alempi porras", "StartCurrent", "Havahtumisvirta");
	}

	private static IPCMNavigatorStructureObject ImportFunction(string product, string culture, string functionBlock, out REM543_5 objectType)
	{
		IPCMNavigatorStructureObject ied = Helpers.CreateIED(product, DataStructureType.PLANT, out objectType, culture);
		// The block is added as the wizard would, with no mimic file, and the first child is the
		// new function.
		objectType.ImportConfigurationFromWizard(ied, new[] { functionBlock }, null);
		return ied.GetChildren()[0];
	}

	private static string Describe(IParameterTypeData[] parameters)
	{
		return string.Join("|", Array.ConvertAll(parameters, parameter => parameter.Name + "/" + parameter.Caption + "=" + parameter.Value + "/" + parameter.Cases));
	}

	[Fact]
	public void FunctionParametersAndMenuComeFromTheDescription()
	{
		REM543_5 objectType = null;
		IPCMNavigatorStructureObject function = ImportFunction("PCM600", "", "NOC3Low_A", out objectType);
		IParameterMenu menu = null;
		// Reading the description must put nothing on standard error.
		string reports = Helpers.Reports(() =>
		{
			Assert.Equal("Operation/Operation mode=Definite time/1|StartCurrent/Start current=1.00/1|OperateTime/Operate time=0.30/1 2", Describe(objectType.GetParameters(function)));
			menu = objectType.GetMenu(function);
		});
		Assert.Equal("", reports);
		Assert.Equal("Three-phase non-directional overcurrent, low stage", menu.Caption);
		IParameterMenu settings = (IParameterMenu)menu.SubMenus[0];
		Assert.Equal("Settings", settings.Caption);
		Assert.Equal(new[] { "Operation", "StartCurrent", "OperateTime" }, settings.ParameterNames.ToArray());
		Assert.Equal(ParameterTypeDataInterfaceVersion.Version2, objectType.GetSelectedInterfaceVersion(function));
	}

	[Fact]
	public void UserCultureWithItsResourcesGetsItsTexts()
	{
		WriteFinnishTexts();
		REM543_5 objectType = null;
		IPCMNavigatorStructureObject function = ImportFunction("PCM600", "fi-FI", "NOC3Low_A", out objectType);
		string reports = Helpers.Reports(() =>
		{
			Assert.Equal("Havahtumisvirta", objectType.GetParameters(function)[1].Caption);
			Assert.Equal("Ylivirta, alempi porras", objectType.GetMenu(function).Caption);
		});
		Assert.Equal("", reports);
		// The fi folder written above makes fi-FI a second supported culture next to en-US.
		ArrayList cultures = objectType.GetSupportedCultures();
		Assert.Equal(2, cultures.Count);
		Assert.Contains(new CultureInfo("en-US"), cultures.ToArray());
		Assert.Contains(new CultureInfo("fi-FI"), cultures.ToArray());

		// A language without its texts falls back to EN, and says so.
		function = ImportFunction("PCM600", "sv-SE", "NOC3Low_A", out objectType);
		reports = Helpers.Reports(() => Assert.Equal("Start current", objectType.GetParameters(function)[1].Caption));
		// Without an sv folder the caption is English, and the fallback is reported with the
		// function ID and the two-letter language name.
		Assert.Contains("Information: NOC3Low: Language not supported: sv.", reports);
	}

	[Fact]
	public void MissingDescriptionIsReported()
	{
		REM543_5 objectType = null;
		IPCMNavigatorStructureObject function = ImportFunction("PCM600", "", "Unknown_A", out objectType);
		string reports = Helpers.Reports(() =>
		{
			Assert.Null(objectType.GetParameters(function));
			Assert.Null(objectType.GetMenu(function));
		});
		// Unknown_A has no description under IEC, so both calls report and return null; for the
		// IED itself they return null too.
		Assert.Contains("Standard not supported: IEC.", reports);
		Assert.Contains("Error: The parameter description or its texts were not found.", reports);
		Assert.Null(objectType.GetParameters(function.GetParent()));
		Assert.Null(objectType.GetMenu(function.GetParent()));
	}

	[Fact]
	public void LogicalNodesReadTheirFunctionFromTheirParameterTable()
	{
		WriteFinnishTexts();
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("PCM600", DataStructureType.COMMUNICATION, out objectType, "fi-FI");
		IPCMNavigatorStructureObject ln = ied.AddChild("LN1", (IPCMObjectType)ied.Kernel.GetObjectTypeDescriptorInstance("LN"));
		// The LN's function and its stored StartCurrent value live in the parameter table.
		ln.Dso.SetPropertyValue("FunctionID", Table, "NOC3Low");
		ln.Dso.SetPropertyValue("FunctionRevision", Table, "A");
		ln.Dso.SetPropertyValue("StartCurrent", Table, "2.50");
		string directory;

		// The plain call gives the description's values, 1.00 rather than the stored 2.50, with
		// captions from the language texts where they exist and the parameter name otherwise, and
		// hands back the folder it read.
		Assert.Equal("Operation/Operation=Definite time/1|StartCurrent/Havahtumisvirta=1.00/1|OperateTime/OperateTime=0.30/1 2", Describe(objectType.GetParametersForLNs(ln, out directory)));
		Assert.Equal(Path.Combine(Helpers.BinDirectory, "Parameters", "Language Support", "fi", "IEC"), directory);
		// The language-mapped calls take values from the LN's table, and the menu caption changes
		// from the function ID to its Finnish text.
		Assert.Equal("2.50", objectType.GetLanguageMappedParametersForLNs(ln, out directory)[1].Value);
		Assert.Equal("NOC3Low", objectType.GetMenusForLNs(ln, out directory).Caption);
		Assert.Equal("Ylivirta, alempi porras", objectType.GetLanguageMappedMenusForLNs(ln, out directory).Caption);

		// On the IED, which lacks these table entries, the parameter calls throw and the menu
		// calls return null.
		Assert.Throws<Exception>(() => objectType.GetParametersForLNs(ied, out directory));
		Assert.Throws<Exception>(() => objectType.GetLanguageMappedParametersForLNs(ied, out directory));
		Assert.Null(objectType.GetMenusForLNs(ied, out directory));
		Assert.Null(objectType.GetLanguageMappedMenusForLNs(ied, out directory));
	}

	[Fact]
	public void CommunicationEventDescriptionsAreKeyValueLines()
	{
		// Each line splits at its first '=': a=b=c gives key a with b=c, a line without '=' is
		// skipped, and the later k=later does not replace k=v.
		File.WriteAllLines(Path.Combine(Folder("Communication", "Language Support", "fi", "IEC"), "fi_IEC.txt"), new[] { "a=b=c", "no separator", "k=v", "k=later" });
		Hashtable descriptions = new REM543_5().GetCommunicationEventDescriptions(new CultureInfo("fi-FI"), "IEC");
		Assert.Equal(2, descriptions.Count);
		Assert.Equal("b=c", descriptions["a"]);
		Assert.Equal("v", descriptions["k"]);

		string reports = Helpers.Reports(() => descriptions = new REM543_5().GetCommunicationEventDescriptions(new CultureInfo("de-DE"), "IEC"));
		// An unsupported language is reported, yet a table is still returned, holding the entry
		// checked below.
		Assert.Contains("Error: The language (de-DE) or standard (IEC) is not supported.", reports);
		Assert.Equal("Start of the low stage", descriptions["NOC3Low.START"]);
	}

	[Fact]
	public void ParameterDescriptionsJoinEveryResourcesFile()
	{
		string folder = Folder("Parameters", "Language Support", "fi", "IEC");
		WriteResources(Path.Combine(folder, "NOC3Low_A.resources"), "StartCurrent", "Havahtumisvirta");
		WriteResources(Path.Combine(folder, "NOC3High_A.resources"), "OperateTime", "Toimintaviive");
		// Keys from both resources files in fi/IEC end up in one table.
		Hashtable descriptions = new REM543_5().GetParameterDescriptions(new CultureInfo("fi-FI"), "IEC");
		Assert.Equal("Havahtumisvirta", descriptions["StartCurrent"]);
		Assert.Equal("Toimintaviive", descriptions["OperateTime"]);

		// Record.Exception lets the test check only the report, whatever the call does after it.
		string reports = Helpers.Reports(() => Record.Exception(() => new REM543_5().GetParameterDescriptions(new CultureInfo("de-DE"), "IEC")));
		Assert.Contains("Error: The language (de-DE) or standard (IEC) is not supported.", reports);
	}

	[Fact]
	public void DocumentsComeFromTheLanguageFolderElseFromEnglish()
	{
		string userGuide = Path.Combine(Folder("Documents", "fi", "IEC"), "FI_ConnPack_REM.pdf");
		string configurationGuide = Path.Combine(Folder("Documents", "EN", "IEC"), "RE_5__confENg.pdf");
		File.WriteAllText(userGuide, "");
		File.WriteAllText(configurationGuide, "");
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType, "fi-FI");
		// The user guide exists in fi and the configuration guide only in EN, so each document
		// verb points to the Finnish file where there is one and otherwise to the English one.
		Assert.Equal(new[] { "User's guide " + userGuide, "Configuration guideline " + configurationGuide }, objectType.GetDocumentVerbs(ied).ConvertAll(verb => verb.Text + " " + verb.Path).ToArray());
	}
}
