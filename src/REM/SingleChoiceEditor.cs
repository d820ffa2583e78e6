using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DRAVEVIO.PCM.ObjectTypes.FI.REM
{
	/// <summary>
	/// Lets the user pick one value of the property's enum from a list.
	/// </summary>
	public class SingleChoiceEditor : ListboxEditor
	{
		private IWindowsFormsEditorService editorService;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider == null || value == null)
				return value;
			editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null)
				return value;

			ListBox listBox = new ListBox();
			listBox.Items.AddRange((object[])Enum.GetNames(value.GetType()));
			listBox.SelectedItem = value.ToString();
			listBox.Click += new EventHandler(listBox_Click);
			editorService.DropDownControl(listBox);

			// The value stays as it was when nothing is picked.
			if (listBox.SelectedItem == null)
				return value;
			return Enum.Parse(value.GetType(), (string)listBox.SelectedItem);
		}

		private void listBox_Click(object sender, EventArgs e)
		{
			editorService.CloseDropDown();
		}
	}
}
