// Stand-in of the host program's data layer: the enum types, property specs and tables, and
// the data structure object that runs the object type's PropertyChange hook on each change.
using System;
using System.Collections;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Data.EnumTypes
{
	public enum DataStructureType { PLANT, COMMUNICATION }

	public enum DataStructureObjectType { PROJECT, BAY, IED, IED_COMMUNICATION, SUBNETWORK, DONGLE, FUNCTION, LN }

	public enum HookPhase { Before, After }
}

namespace DRAVEVIO.PCM.Data
{
	public class PropertySpec
	{
		private string name;
		private Type type;
		private object defaultValue;
		private Attribute[] attributes;

		public PropertySpec(string name, Type type, object defaultValue, Attribute[] attributes)
		{
			this.name = name;
			this.type = type;
			this.defaultValue = defaultValue;
			this.attributes = attributes;
		}

		public string Name { get { return name; } }
		public Type Type { get { return type; } }
		public object DefaultValue { get { return defaultValue; } }
		public Attribute[] Attributes { get { return attributes; } }
	}

	/// <summary>
	/// One table of properties: their specs in order, and their values by name.
	/// </summary>
	public class PropertyBag
	{
		private ArrayList properties = new ArrayList();
		private Hashtable values = new Hashtable();

		public ArrayList Properties { get { return properties; } }

		public object this[string name]
		{
			get { return values[name]; }
			set { values[name] = value; }
		}

		internal PropertySpec Find(string name)
		{
			foreach (PropertySpec spec in properties)
			{
				if (spec.Name == name)
					return spec;
			}
			return null;
		}
	}

	public interface IDataStructureObject
	{
		DataStructureObjectType DataStructureObjectType { get; }
		bool HasProperty(string name);
		bool HasProperty(string name, string table);
		object GetPropertyValue(string name);
		object GetPropertyValue(string name, string table);
		void SetPropertyValue(string name, object value);
		void SetPropertyValue(string name, string table, object value);
		PropertySpec GetPropertySpec(string name);
		PropertyBag GetPropertyTable();
	}

	/// <summary>
	/// A null or empty table name is the default table; other names are tables of their own.
	/// </summary>
	public class DataStructureObject : IDataStructureObject
	{
		private PropertyBag defaultTable = new PropertyBag();
		private Hashtable tables = new Hashtable();
		private IPCMNavigatorStructureObject nso;
		private DataStructureObjectType type;

		public DataStructureObject(IPCMNavigatorStructureObject nso, DataStructureObjectType type)
		{
			this.nso = nso;
			this.type = type;
		}

		public DataStructureObjectType DataStructureObjectType { get { return type; } }

		public bool HasProperty(string name)
		{
			return HasProperty(name, null);
		}

		public bool HasProperty(string name, string table)
		{
			PropertyBag bag = GetTable(table, false);
			return bag != null && bag.Find(name) != null;
		}

		public object GetPropertyValue(string name)
		{
			return GetPropertyValue(name, null);
		}

		public object GetPropertyValue(string name, string table)
		{
			PropertyBag bag = GetTable(table, false);
			return bag == null ? null : bag[name];
		}

		public void SetPropertyValue(string name, object value)
		{
			SetPropertyValue(name, null, value);
		}

		public void SetPropertyValue(string name, string table, object value)
		{
			PropertyBag bag = GetTable(table, true);
			if (bag.Find(name) == null)
				bag.Properties.Add(new PropertySpec(name, value == null ? typeof(object) : value.GetType(), value, new Attribute[0]));

			object oldValue = bag[name];
			bag[name] = value;
			// The hook runs after the value is stored, and only when it changed.
			IPCMStructureHooks hooks = nso.PCMObjectType as IPCMStructureHooks;
			if (hooks != null && !Equals(oldValue, value))
				hooks.PropertyChange(table, name, oldValue, value, nso);
		}

		public PropertySpec GetPropertySpec(string name)
		{
			return defaultTable.Find(name);
		}

		public PropertyBag GetPropertyTable()
		{
			return defaultTable;
		}

		internal void AddProperty(PropertySpec spec)
		{
			defaultTable.Properties.Add(spec);
			defaultTable[spec.Name] = spec.DefaultValue;
		}

		private PropertyBag GetTable(string table, bool create)
		{
			if (table == null || table == "")
				return defaultTable;
			if (create && !tables.Contains(table))
				tables[table] = new PropertyBag();
			return (PropertyBag)tables[table];
		}
	}
}
