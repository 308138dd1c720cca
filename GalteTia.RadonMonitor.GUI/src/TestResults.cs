/*
 * Holds the values of one radon test as plain auto-properties, with nested classes for its twelve
 * calibration factors and its rows of measurement data, plus a list type to gather those rows. No
 * member validates, converts or computes anything, so each value is exactly what a caller
 * assigned. Unset strings stay null, DateTime values stay DateTime.MinValue, numbers stay zero and
 * bools stay false. The nested classes repeat the outer class's TestNumber, FileName and Id
 * properties, and nothing here links a nested instance to its outer one.
 */
using System;
using System.Collections.Generic;

namespace GalteTia.RadonMonitor.GUI
{
    internal class TestResults
    {
        public string UnitId { get; set; }
        public int TestNumber { get; set; }
        public string FileName { get; set; }
        public int Id { get; set; }
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// None of these DateTime properties is derived from another, and each keeps the Kind of
        /// whatever value is assigned, so this class never produces a UTC value from a local one.
        /// </summary>
        public DateTime LocalMonitorDatetime { get; set; }
        public DateTime USMonitorDatetime { get; set; }
        public DateTime PCDatetime { get; set; }
        public string RadonModel { get; set; }
        public string SoftwareVersion { get; set; }
        public string EmbeddedSoftwareVersion { get; set; }
        public string FileRevison { get; set; }
        public string SerialNumber { get; set; }
        public DateTime StartDateLocal { get; set; }
        public DateTime StartDateUTC { get; set; }
        public DateTime LocalCalibrationDate { get; set; }
        public bool MitigationSystemExists { get; set; }
        public bool MitigationSystemWorking { get; set; }
        public string CompanyName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZIP { get; set; }
        public string Phone { get; set; }
        public string PIN { get; set; }
        public string CustomerBillingAddress { get; set; }
        public string BillingName { get; set; }
        public string BillingAddress1 { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string BillingPhone { get; set; }
        public string CustomerSiteAddress { get; set; }
        public string SiteName { get; set; }
        public string SiteAddress1 { get; set; }
        public string SiteAddress2 { get; set; }
        public string SiteCity { get; set; }
        public string SiteState { get; set; }
        public string SiteZip { get; set; }
        public string SitePhone { get; set; }
        public string License { get; set; }
        /// <summary>
        /// Battery voltages are kept as text, while the interval and duration below are doubles, so
        /// any formatting or parsing of them happens outside this class.
        /// </summary>
        public string USBatteryVoltage { get; set; }
        public string OSBatteryVoltage { get; set; }
        public double MeasurementInterval { get; set; }
        public double TestDuration { get; set; }
        /// <summary>
        /// UnitOfMeasure and UnitOfMeasureAsInt are set independently, and the class does not keep
        /// the text and the number consistent with each other.
        /// </summary>
        public string UnitOfMeasure { get; set; }
        public int UnitOfMeasureAsInt { get; set; }
        public double DelayInterval { get; set; }
        public int NumberOfMeasurements { get; set; }
        public double EpaAverage { get; set; }
        public double OverallAverage { get; set; }

        /// <summary>
        /// These are twelve numbered double properties rather than an array, so code must read each
        /// one by name, and any that is never assigned reads as 0.
        /// </summary>
        internal class CalibrationFactors
        {
            public int TestNumber { get; set; }
            public string FileName { get; set; }
            public int Id { get; set; }
            public DateTime TimeStamp { get; set; }
            public double CalibrationFactor1 { get; set; }
            public double CalibrationFactor2 { get; set; }
            public double CalibrationFactor3 { get; set; }
            public double CalibrationFactor4 { get; set; }
            public double CalibrationFactor5 { get; set; }
            public double CalibrationFactor6 { get; set; }
            public double CalibrationFactor7 { get; set; }
            public double CalibrationFactor8 { get; set; }
            public double CalibrationFactor9 { get; set; }
            public double CalibrationFactor10 { get; set; }
            public double CalibrationFactor11 { get; set; }
            public double CalibrationFactor12 { get; set; }

        }

        internal class MeasurementData
        {
            public int TestNumber { get; set; }
            public string FileName { get; set; }
            public int Id { get; set; }
            public DateTime DateTime { get; set; }
            /// <summary>
            /// Counts, temperature, pressure, humidity and flags are stored as strings, so no unit
            /// or number format is applied to them here.
            /// </summary>
            public string Counts { get; set; }
            public string Temp { get; set; }
            public string Pressure { get; set; }
            public string Humidity { get; set; }
            public string Flags { get; set; }
            
        }


        /// <summary>
        /// Adds no members to List of MeasurementData, so a new instance starts empty and keeps
        /// rows in the order they were added, duplicates included.
        /// </summary>
        internal class MeasurementDataCollection : List<MeasurementData>
        {
            public MeasurementDataCollection()
            {
            }
        }
    }
}
