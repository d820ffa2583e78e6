// Stand-in of the host program's kernel: it registers object types and tools, keeps the
// navigator's active structure, and builds the structure objects with their hooks.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
	public interface IPCMKernel
	{
		string ProductID { get; }
		PCMNavigator Navigator { get; }
		object GetObjectTypeDescriptorInstance(string name);
		object GetToolDescriptorInstance(string name);
	}

	public class PCMKernel : IPCMKernel
	{
		private string productId;
		private PCMNavigator navigator = new PCMNavigator();
		private Hashtable objectTypes = new Hashtable();
		private Hashtable tools = new Hashtable();

		public PCMKernel(string productId)
		{
			this.productId = productId;
		}

		public string ProductID { get { return productId; } }
		public PCMNavigator Navigator { get { return navigator; } }

		public void RegisterObjectType(IPCMObjectType objectType)
		{
			objectTypes[objectType.Name] = objectType;
			objectType.Initialize(this);
		}

		public void RegisterTool(string name, object tool)
		{
			tools[name] = tool;
		}

		public object GetObjectTypeDescriptorInstance(string name)
		{
			return objectTypes[name];
		}

		public object GetToolDescriptorInstance(string name)
		{
			return tools[name];
		}
	}

	public class PCMNavigator
	{
		private IPCMNavigatorStructureObject activeStructure;

		/// <summary>
		/// The root object of the active structure.
		/// </summary>
		public IPCMNavigatorStructureObject ActiveStructure
		{
			get { return activeStructure; }
			set { activeStructure = value; }
		}
	}

	public interface IPCMNavigatorStructureObject
	{
		IPCMKernel Kernel { get; }
		DataStructureType StructureType { get; }
		IDataStructureObject Dso { get; }
		string Caption { get; }
		IPCMObjectType PCMObjectType { get; }
		IPCMNavigatorStructureObject GetParent();
		IPCMNavigatorStructureObject[] GetChildren();
		IPCMNavigatorStructureObject AddChild(string caption, IPCMObjectType objectType);
	}

	public class PCMNavigatorStructureObject : IPCMNavigatorStructureObject
	{
		private IPCMKernel kernel;
		private DataStructureType structureType;
		private string caption;
		private IPCMObjectType objectType;
		private IPCMNavigatorStructureObject parent;
		private ArrayList children = new ArrayList();
		private DataStructureObject dso;

		/// <summary>
		/// The Dso gets the writable properties of the object type, each with its current value
		/// as the default.
		/// </summary>
		public PCMNavigatorStructureObject(IPCMKernel kernel, DataStructureType structureType, string caption, IPCMObjectType objectType, IPCMNavigatorStructureObject parent)
		{
			this.kernel = kernel;
			this.structureType = structureType;
			this.caption = caption;
			this.objectType = objectType;
			this.parent = parent;
			dso = new DataStructureObject(this, objectType.Type);
			foreach (PropertyDescriptor property in objectType.GetProperties(this))
			{
				if (property.IsReadOnly)
					continue;
				Attribute[] attributes = new Attribute[property.Attributes.Count];
				property.Attributes.CopyTo(attributes, 0);
				dso.AddProperty(new PropertySpec(property.Name, property.PropertyType, property.GetValue(objectType), attributes));
			}
		}

		public IPCMKernel Kernel { get { return kernel; } }
		public DataStructureType StructureType { get { return structureType; } }
		public IDataStructureObject Dso { get { return dso; } }
		public string Caption { get { return caption; } }
		public IPCMObjectType PCMObjectType { get { return objectType; } }

		public IPCMNavigatorStructureObject GetParent()
		{
			return parent;
		}

		public IPCMNavigatorStructureObject[] GetChildren()
		{
			return (IPCMNavigatorStructureObject[])children.ToArray(typeof(IPCMNavigatorStructureObject));
		}

		public IPCMNavigatorStructureObject AddChild(string caption, IPCMObjectType objectType)
		{
			PCMNavigatorStructureObject child = new PCMNavigatorStructureObject(kernel, structureType, caption, objectType, this);
			IPCMStructureHooks hooks = objectType as IPCMStructureHooks;
			if (hooks != null)
				hooks.ObjectCreate(this, child, HookPhase.Before);
			children.Add(child);
			if (hooks != null)
			{
				hooks.ObjectCreate(this, child, HookPhase.After);
				if (kernel.ProductID == "PCM600" || kernel.ProductID == "PCMFRAME")
					hooks.InitializePropertyAttributes(child.Dso, objectType);
			}
			return child;
		}
	}

	public interface IPCMObjectType
	{
		string Name { get; }
		DataStructureObjectType Type { get; }
		void Initialize(IPCMKernel kernel);
		PropertyDescriptorCollection GetProperties(IPCMNavigatorStructureObject nso);
	}

	/// <summary>
	/// The host's own object types (project, bay, subnetwork, function, LN), with no properties
	/// of their own.
	/// </summary>
	public class PCMObjectType : IPCMObjectType
	{
		private string name;
		private DataStructureObjectType type;

		public PCMObjectType(string name, DataStructureObjectType type)
		{
			this.name = name;
			this.type = type;
		}

		public string Name { get { return name; } }
		public DataStructureObjectType Type { get { return type; } }

		public void Initialize(IPCMKernel kernel)
		{
		}

		public PropertyDescriptorCollection GetProperties(IPCMNavigatorStructureObject nso)
		{
			return new PropertyDescriptorCollection(null);
		}
	}

	public interface IPCMStructureHooks
	{
		void PropertyChange(string tableName, string propertyName, object oldPropertyValue, object newPropertyValue, IPCMNavigatorStructureObject selectedNso);
		void ObjectCreate(IPCMNavigatorStructureObject parentNso, IPCMNavigatorStructureObject newNso, HookPhase phase);
		void InitializePropertyAttributes(IDataStructureObject dso, IPCMObjectType objectType);
	}

	public interface IPCMCommunicationMode
	{
	}

	public interface IPCMDocumentViewer
	{
	}

	public interface IPCMObjectAccess
	{
	}
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools
{
	public interface IPCMUserManagement
	{
		CultureInfo GetCurrentCulture();
	}

	/// <summary>
	/// The user-management tool, registered as "UMS", giving the user's culture.
	/// </summary>
	public class PCMUserManagement : IPCMUserManagement
	{
		private CultureInfo culture;

		public PCMUserManagement(CultureInfo culture)
		{
			this.culture = culture;
		}

		public CultureInfo GetCurrentCulture()
		{
			return culture;
		}
	}
}
