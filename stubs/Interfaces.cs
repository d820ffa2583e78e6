// Stand-in of the host program's communication and parameter data server interfaces.
using System.Collections;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
	public enum FileTransferType { None, Supported }

	public enum ParameterAccessType { Default }

	public class PCMProtocolDefinition
	{
		private string name;
		private int priority;
		private string version;
		private FileTransferType fileTransfer;
		private ParameterAccessType parameterAccess;

		public PCMProtocolDefinition(string name, int priority, string version, FileTransferType fileTransfer, ParameterAccessType parameterAccess)
		{
			this.name = name;
			this.priority = priority;
			this.version = version;
			this.fileTransfer = fileTransfer;
			this.parameterAccess = parameterAccess;
		}

		public string Name { get { return name; } }
		public int Priority { get { return priority; } }
		public string Version { get { return version; } }
		public FileTransferType FileTransfer { get { return fileTransfer; } }
		public ParameterAccessType ParameterAccess { get { return parameterAccess; } }
	}

	public interface IPCMParameterForCommunicationBroker
	{
	}

	public interface IPCMMenuForCommunicationBroker
	{
	}

	public interface IPCMLanguageMappingBroker
	{
	}

	public interface IPCMGetLanguageMappedParameterDataBroker
	{
	}
}

namespace DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer
{
	public enum ParameterTypeDataInterfaceVersion { Version1, Version2 }

	public interface IParameterTypeData
	{
		string Name { get; }
		string Caption { get; }
		object Value { get; }
		string Cases { get; }
	}

	public interface IParameterMenu
	{
		string Caption { get; }
		/// <summary>
		/// The sub-menus, each an IParameterMenu.
		/// </summary>
		ArrayList SubMenus { get; }
		/// <summary>
		/// The names of the menu's own parameters.
		/// </summary>
		ArrayList ParameterNames { get; }
	}

	public interface IPCMParameterTypeDataBroker
	{
	}

	public interface IPCMParameterTypeDataInterfaceVersionBroker
	{
	}
}
