/*
 * Declares the device contracts. IDevice reports connection state, versions, serial number, name,
 * id, description, image and current port. IMockDevice adds a call to show a device window.
 * IFirmwareUpdateable starts an update from a FirmwareFileList and reports description, progress
 * and completion through three events. Those events use the delegates declared below, whose
 * argument classes sit in USBNotifier.cs.
 */
using System.Drawing;
using BaseDevice.Common;
namespace BaseDevice
{
	public delegate void DownloadFirmwareProgress(object Handler, DownloadFirmwareProgressEventArg arg);
    public delegate void DownloadFirmwareDescEvent(object Handler, DownloadFirmwareInfoEventArg arg);
    public delegate void DownloadFirmwareCompletedEvent(object Handler, DownloadFirmwareCompletedEventArgs arg);
	public interface IDevice
	{
		bool IsDeviceConnected();
		string GetDeviceVersion();
		DeviceVersionList GetDetailedVersions();
        DeviceVersionList DeviceVersions { get; set; }
		string GetDeviceSerialNumber();
		string Name { get; }
		string Id { get; }
		string Description { get; }
        Image Image { get; }
        string CurrentConnectionPort { get; }
    
	}

	public interface IMockDevice : IDevice
	{
		void ShowDeviceWindow();
	}

    public interface IFirmwareUpdateable 
    {
        event DownloadFirmwareDescEvent FirmwareDescEvent;
        event DownloadFirmwareProgress FirmwareProgressEvent;
        event DownloadFirmwareCompletedEvent FirmwareDownloadCompleted;
        void UpdateFirmware(FirmwareFileList FirmwareFileList);
    }
	
}
