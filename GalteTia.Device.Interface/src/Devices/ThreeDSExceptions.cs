/*
 * Exception types for device faults, each deriving from ApplicationException and mostly supplying
 * fixed message text, plus a list type that gathers several exceptions.
 * ThreeDSInvalidPositionException also carries a per-axis map, which callers fill through
 * AddException before throwing.
 */
using System;
using System.Collections.Generic;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// The errors a water-tank job collects and reports together.
    /// </summary>
    public class ExceptionCollection : List<Exception>
    {
        public ExceptionCollection()
        {
        }

        /// <summary>
        /// Starts the list with one entry, so a single failure can be passed where a collection is
        /// expected; a null argument is stored as a null element.
        /// </summary>
        public ExceptionCollection(Exception exception)
        {
            Add(exception);
        }
    }

    public class ThreeDSDeviceErrorException : ApplicationException
    {
        public ThreeDSDeviceErrorException()
            : base("The water tank reported a device error.")
        {
        }

        /// <summary>
        /// Lets the caller replace the default text with a device-specific message.
        /// </summary>
        public ThreeDSDeviceErrorException(string message)
            : base(message)
        {
        }
    }

    public class ThreeDSDeviceInitErrorException : ApplicationException
    {
        public ThreeDSDeviceInitErrorException()
            : base("The water tank is not initialized.")
        {
        }
    }

    public class ThreeDSDeviceMissingReadingsException : ApplicationException
    {
        public ThreeDSDeviceMissingReadingsException()
            : base("Readings are missing from the scan.")
        {
        }
    }

    public class ThreeDSDeviceNotReadyException : ApplicationException
    {
        public ThreeDSDeviceNotReadyException(string message)
            : base(message)
        {
        }
    }

    public class ThreeDSPositionErrorException : ApplicationException
    {
        public ThreeDSPositionErrorException()
            : base("The water tank reported a position error.")
        {
        }
    }

    public class ThreeDSMotionTimeoutException : ApplicationException
    {
        public ThreeDSMotionTimeoutException(MotionTimeoutReason reason)
            : base("The water tank motion timed out.")
        {
        }
    }

    /// <summary>
    /// A position outside the tank: one entry per axis, with the amount it is out of bounds by.
    /// </summary>
    public class ThreeDSInvalidPositionException : ApplicationException
    {
        public ThreeDSInvalidPositionException()
            : base("The position is outside the water tank.")
        {
            // The map is created here so that AddException and readers never meet null, even when
            // no axis has been added.
            InvalidPositions = new Dictionary<WaterTankDevice.MovementAxis, decimal>();
        }

        public Dictionary<WaterTankDevice.MovementAxis, decimal> InvalidPositions { get; private set; }

        public void AddException(WaterTankDevice.MovementAxis axis, decimal outOfBounds)
        {
            // Indexer assignment rather than Add, so reporting the same axis twice keeps the last
            // amount instead of throwing a duplicate-key error.
            InvalidPositions[axis] = outOfBounds;
        }
    }
}
