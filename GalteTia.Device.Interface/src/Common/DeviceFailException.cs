/*
 * Defines a device-failure exception derived from ApplicationException, offering empty,
 * message-only and message-plus-cause constructors.
 */
using System;
namespace GalteTia.Device.Interface.Common
{
	public class DeviceFailException : ApplicationException
	{
		public DeviceFailException()
		{
		}
		public DeviceFailException(string message)
			: base(message)
		{
		}
		/// <summary>
		/// Passes inner to the base so the underlying failure stays available as InnerException.
		/// </summary>
		public DeviceFailException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
