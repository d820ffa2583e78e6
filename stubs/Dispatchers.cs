// Stand-in of the host program's dispatcher interfaces, and plain stand-ins of the dispatchers
// that talk to a relay: no relay is reached from here.
namespace DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces
{
	public interface IPCMDRDispatcherBroker
	{
	}

	public interface IPCMDRDispatcher
	{
	}
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces
{
	public interface IPCMSignalMonitoringDispatcherBroker
	{
	}

	public interface IPCMSignalMonitoringDispatcher
	{
	}
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.PST
{
	public interface IPCMParameterDispatcherBroker
	{
	}

	public interface IPCMParameterDispatcher
	{
	}
}

namespace DRAVEVIO.PCM.DRCON
{
	public class DRCommDispatcherMedrec16 : DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces.IPCMDRDispatcher
	{
	}
}

namespace DRAVEVIO.FI.SignalMonitoringDispatcher
{
	public class SignalMonitoringDispatcher : DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces.IPCMSignalMonitoringDispatcher
	{
	}
}

namespace DRAVEVIO.PCM.ObjectTypes.FI.ParameterDispatcher
{
	public class ParameterDispatcher : DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcher
	{
	}
}
