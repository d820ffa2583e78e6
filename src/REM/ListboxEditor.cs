using System.ComponentModel;
using System.Drawing.Design;

namespace DRAVEVIO.PCM.ObjectTypes.FI.REM
{
	/// <summary>
	/// Base of the property editors that drop a list down under the property.
	/// </summary>
	public class ListboxEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
	}
}
