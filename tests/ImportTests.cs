/*
 * Exercises the import, export and wizard verbs of REM543_5 on IEDs created through Helpers. Each
 * dialog answer is queued before the verb is clicked, because the click shows the dialog modally
 * and returns only after the timer's answer closes it. Results are compared through Functions,
 * which shows each child as caption, function ID, revision and structure object type.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.ObjectTypes.FI.REM;
using DRAVEVIO.PCM.PCMInterfaces;
using Xunit;

public class ImportTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own empty temporary folder,
	/// created in the constructor and deleted with its contents in Dispose.
	/// </summary>
	private string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

	public ImportTests()
	{
		Directory.CreateDirectory(folder);
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	private static string[] Functions(IPCMNavigatorStructureObject ied)
	{
		return Array.ConvertAll(ied.GetChildren(), function => function.Caption + ":" + function.Dso.GetPropertyValue("FunctionID") + ":" + function.Dso.GetPropertyValue("FunctionRevision") + ":" + function.Dso.DataStructureObjectType);
	}

	[Fact]
	public void ImportVerbAddsTheFunctionBlocksOfTheFileChosen()
	{
		string file = Path.Combine(folder, "configuration.txt");
		// The blank line adds no child, and each name is split at its last underscore:
		// Under_Voltage_B gives function Under_Voltage with revision B.
		File.WriteAllLines(file, new[] { "NOC3Low_A", "", "Under_Voltage_B" });
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("COM_610", DataStructureType.PLANT, out objectType);
		Helpers.AnswerFileDialog(file);
		Helpers.ClickVerb(objectType, ied, "Import configuration");
		Assert.Equal(new[] { "NOC3Low:NOC3Low:A:FUNCTION", "Under_Voltage:Under_Voltage:B:FUNCTION" }, Functions(ied));
	}

	[Fact]
	public void ExportVerbWritesWhatImportReadsBack()
	{
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("COM_610", DataStructureType.PLANT, out objectType);
		objectType.ImportConfigurationFromWizard(ied, new[] { "NOC3Low_A", "NOC3High_B" }, null);
		string file = Path.Combine(folder, "exported.txt");
		Helpers.AnswerFileDialog(file);
		Helpers.ClickVerb(objectType, ied, "Export configuration");
		Assert.Equal(new[] { "NOC3Low_A", "NOC3High_B" }, File.ReadAllLines(file));

		// A second IED under the same parent imports the exported file and must end up with the
		// same function list as the first.
		IPCMNavigatorStructureObject second = ied.GetParent().AddChild("IED 2", objectType);
		Helpers.AnswerFileDialog(file);
		Helpers.ClickVerb(objectType, second, "Import configuration");
		Assert.Equal(Functions(ied), Functions(second));
	}

	[Fact]
	public void WizardHandsItsFunctionBlocksAndMimicFileToTheObjectType()
	{
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("PCM600", DataStructureType.PLANT, out objectType);
		Helpers.Answer(wizard =>
		{
			Helpers.Find(wizard, control => control.Name == "functionBlocks").Text = "NOC3Low_A\r\nNOC3High_B";
			Helpers.Find(wizard, control => control.Name == "mimicFile").Text = "/mimics/bay1.mimic";
			((Button)Helpers.Find(wizard, control => control.Text == "Finish")).PerformClick();
		});
		Helpers.ClickVerb(objectType, ied, "Configuration wizard");
		Assert.Equal(new[] { "NOC3Low:NOC3Low:A:FUNCTION", "NOC3High:NOC3High:B:FUNCTION" }, Functions(ied));
		Assert.Equal("/mimics/bay1.mimic", ied.Dso.GetPropertyValue("MimicFile"));
	}

	[Fact]
	public void FileThatCannotBeReadIsReportedAndAddsNothing()
	{
		REM543_5 objectType;
		IPCMNavigatorStructureObject ied = Helpers.CreateIED("COM_610", DataStructureType.PLANT, out objectType);
		Helpers.AnswerFileDialog(Path.Combine(folder, "missing.txt"));
		string reports = Helpers.Reports(() => Helpers.ClickVerb(objectType, ied, "Import configuration"));
		// A file that cannot be read is reported on standard error with its name, and the import
		// adds no function.
		Assert.Contains("Error: ", reports);
		Assert.Contains("missing.txt", reports);
		Assert.Empty(ied.GetChildren());
	}

	[Fact]
	public void InnerErrorsAreJoinedWithABlankLineAfterTheFirst()
	{
		Exception exception = new Exception("outer", new Exception("", new Exception("inner")));
		// The empty middle message adds no text of its own.
		Assert.Equal("outer\n\ninner", Helper.GetInnerErrors(exception));
		Assert.Equal("", Helper.GetInnerErrors(null));
	}
}
