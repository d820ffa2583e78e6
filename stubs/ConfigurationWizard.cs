// Stand-in of the host program's configuration wizard: a plain dialog where the user types the
// function blocks and an optional mimic file, and Finish hands them to the object type.
using System;
using System.Collections;
using System.Windows.Forms;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.PCMConfigurationWizard
{
	public interface IPCMConfigurationWizardBroker
	{
		void ImportConfigurationFromWizard(IPCMNavigatorStructureObject nso, string[] fbs, string mimicFilePath);
	}

	public interface IPCMConfigurationWizard
	{
	}

	public class PCMConfigurationWizard : Form
	{
		private IPCMNavigatorStructureObject nso;
		private TextBox functionBlocks = new TextBox();
		private TextBox mimicFile = new TextBox();
		private Button finish = new Button();
		private Crownwood.DotNetMagic.Controls.Status enableNextButton;

		public PCMConfigurationWizard(IPCMNavigatorStructureObject nso)
		{
			this.nso = nso;
			Text = "Configuration wizard: " + nso.Caption;
			Label functionBlocksLabel = new Label();
			functionBlocksLabel.Text = "Function blocks, one a line:";
			functionBlocksLabel.SetBounds(10, 10, 260, 18);
			functionBlocks.Name = "functionBlocks";
			functionBlocks.Multiline = true;
			functionBlocks.SetBounds(10, 30, 260, 120);
			Label mimicFileLabel = new Label();
			mimicFileLabel.Text = "Mimic file (optional):";
			mimicFileLabel.SetBounds(10, 160, 260, 18);
			mimicFile.Name = "mimicFile";
			mimicFile.SetBounds(10, 180, 260, 20);
			finish.Text = "Finish";
			finish.SetBounds(190, 210, 80, 25);
			finish.Click += new EventHandler(finish_Click);
			ClientSize = new System.Drawing.Size(280, 245);
			Controls.AddRange(new Control[] { functionBlocksLabel, functionBlocks, mimicFileLabel, mimicFile, finish });
		}

		public Crownwood.DotNetMagic.Controls.Status EnableNextButton
		{
			get { return enableNextButton; }
			set { enableNextButton = value; }
		}

		private void finish_Click(object sender, EventArgs e)
		{
			// One function block a line; blank lines are left out.
			ArrayList fbs = new ArrayList();
			foreach (string line in functionBlocks.Lines)
			{
				if (line.Trim() != "")
					fbs.Add(line.Trim());
			}
			string mimicFilePath = mimicFile.Text.Trim() == "" ? null : mimicFile.Text.Trim();
			((IPCMConfigurationWizardBroker)nso.PCMObjectType).ImportConfigurationFromWizard(nso, (string[])fbs.ToArray(typeof(string)), mimicFilePath);
			Close();
		}
	}
}

namespace DRAVEVIO.PCM.ObjectTypes.FI.ObjectTypeWizard
{
	/// <summary>
	/// Plain stand-in of the wizard that the object type hands to the host.
	/// </summary>
	public class ObjectTypeWizardMain : DRAVEVIO.PCM.PCMConfigurationWizard.IPCMConfigurationWizard
	{
	}
}
