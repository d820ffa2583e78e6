// Stand-in of the host program's verbs, property attributes and the globalized object base
// that object types derive from.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;

namespace DRAVEVIO.PCM.PCMInterfaces
{
	public delegate void PCMVerbEventHandler(object sender, PCMVerbEventArgs e);

	public class PCMVerbEventArgs : EventArgs
	{
		private IPCMNavigatorStructureObject nso;

		public PCMVerbEventArgs(IPCMNavigatorStructureObject nso)
		{
			this.nso = nso;
		}

		public IPCMNavigatorStructureObject Nso { get { return nso; } }
	}

	public class PCMVerb
	{
		private string text;
		private bool visible = true;

		public PCMVerb(string text)
		{
			this.text = text;
		}

		public event PCMVerbEventHandler Click;

		public string Text { get { return text; } }

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>
		/// What the host does when the user clicks the verb on an object.
		/// </summary>
		public void PerformClick(IPCMNavigatorStructureObject nso)
		{
			if (Click != null)
				Click(this, new PCMVerbEventArgs(nso));
		}
	}

	public class PCMVerbCollection : List<PCMVerb>
	{
	}

	public class PCMDocumentVerb
	{
		private string text;
		private string path;

		public PCMDocumentVerb(string text, string path)
		{
			this.text = text;
			this.path = path;
		}

		public string Text { get { return text; } }
		public string Path { get { return path; } }
	}

	public class PCMDocumentVerbCollection : List<PCMDocumentVerb>
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class PCMPropertyAppendContentAttribute : Attribute
	{
		private bool append;

		public PCMPropertyAppendContentAttribute(bool append)
		{
			this.append = append;
		}

		public bool Append { get { return append; } }
	}

	/// <summary>
	/// Names the resource key of a property's display name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class GlobalizedPropertyAttribute : Attribute
	{
		private string name;
		private string table = "";

		public GlobalizedPropertyAttribute(string name)
		{
			this.name = name;
		}

		public string Name { get { return name; } }

		public string Table
		{
			get { return table; }
			set { table = value; }
		}
	}

	public class GlobalizedObject
	{
		private ResourceManager resources;

		public GlobalizedObject(ResourceManager resources)
		{
			this.resources = resources;
		}

		/// <summary>
		/// The object's properties, each with its display name read from the resources under its
		/// GlobalizedProperty name, or under its own name where it has none.
		/// </summary>
		public PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection globalized = new PropertyDescriptorCollection(null);
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(GetType()))
			{
				GlobalizedPropertyAttribute attribute = (GlobalizedPropertyAttribute)property.Attributes[typeof(GlobalizedPropertyAttribute)];
				string displayName = resources.GetString(attribute == null ? property.Name : attribute.Name);
				globalized.Add(TypeDescriptor.CreateProperty(GetType(), property, new DisplayNameAttribute(displayName ?? property.Name)));
			}
			return globalized;
		}
	}
}
