using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.PCMInterfaces;
using Xunit;

// The tests share standard error and the files beside the dll.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
	/// <summary>
	/// An IED of a new REM543_5 as the example host joins it.
	/// </summary>
	public static IPCMNavigatorStructureObject CreateIED(string product, DataStructureType structure, out REM543_5 objectType, string culture = "")
	{
		objectType = new REM543_5();
		return Host.Program.CreateIED(product, new CultureInfo(culture), structure, objectType);
	}

	/// <summary>
	/// What the action reports on standard error.
	/// </summary>
	public static string Reports(Action action)
	{
		TextWriter error = Console.Error;
		StringWriter reports = new StringWriter();
		Console.SetError(reports);
		try
		{
			action();
		}
		finally
		{
			Console.SetError(error);
		}
		return reports.ToString();
	}

	public static string BinDirectory
	{
		get { return Path.GetDirectoryName(typeof(REM543_5).Assembly.Location); }
	}

	public static void ClickVerb(REM543_5 objectType, IPCMNavigatorStructureObject nso, string text)
	{
		objectType.GetVerbs(nso).Find(verb => verb.Text == text).PerformClick(nso);
	}

	/// <summary>
	/// Answers the next dialog, the last open form, as soon as it shows.
	/// </summary>
	public static void Answer(Action<Form> answer)
	{
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			if (Application.OpenForms.Count == 0)
				return;
			timer.Stop();
			answer(Application.OpenForms[Application.OpenForms.Count - 1]);
		};
		timer.Start();
	}

	/// <summary>
	/// Answers the next file dialog with the file name.
	/// </summary>
	public static void AnswerFileDialog(string fileName)
	{
		Answer(form =>
		{
			((ComboBox)Find(form, control => control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)).Text = fileName;
			form.AcceptButton.PerformClick();
		});
	}

	public static Control Find(Control parent, Predicate<Control> match)
	{
		foreach (Control control in parent.Controls)
		{
			if (match(control))
				return control;
			Control found = Find(control, match);
			if (found != null)
				return found;
		}
		return null;
	}
}
