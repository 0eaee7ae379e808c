// Stand-in for the host tool's (ETS3) COM interop namespace EIBA.Interop.EtecDOM. The host tool
// is not on this machine: these plain classes hold a device, its device parameters and its
// communication objects, so a caller can build the object graph that the host tool hands in.
using System.Collections.Generic;

namespace EIBA.Interop.EtecDOM
{
    public interface IUIParameter
    {
    }

    public interface IDeviceParameter
    {
        object Parameter { get; }
    }

    public interface IDevice
    {
        List<IDeviceParameter> DeviceParameters { get; }
    }

    public interface ICommunicationObject
    {
        object ParentParameter { get; }
    }

    public interface IDeviceCommunicationObject
    {
        ICommunicationObject CommunicationObject { get; }
        object Parent { get; }
    }

    public class UIParameter : IUIParameter
    {
    }

    public class DeviceParameter : IDeviceParameter
    {
        public DeviceParameter(object parameter) { Parameter = parameter; }
        public object Parameter { get; private set; }
    }

    public class Device : IDevice
    {
        public Device() { DeviceParameters = new List<IDeviceParameter>(); }
        public List<IDeviceParameter> DeviceParameters { get; private set; }
    }

    public class CommunicationObject : ICommunicationObject
    {
        public CommunicationObject(object parentParameter) { ParentParameter = parentParameter; }
        public object ParentParameter { get; private set; }
    }

    public class DeviceCommunicationObject : IDeviceCommunicationObject
    {
        public DeviceCommunicationObject(ICommunicationObject communicationObject, IDevice parent)
        {
            CommunicationObject = communicationObject;
            Parent = parent;
        }
        public ICommunicationObject CommunicationObject { get; private set; }
        public object Parent { get; private set; }
    }
}
