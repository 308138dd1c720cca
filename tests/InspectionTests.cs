/*
 * Drives the Inspection page on a simulated monitor through MainWindow.Run and MainWindow.Click,
 * which invoke the form's private handlers by name. Each test writes through one handler, then
 * reads back through another, so what the assertions see came from the monitor rather than from
 * the edited controls.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Xunit;

namespace RadonMonitor.Tests
{
    /// <summary>The Inspection page: company information and the monitor's clock.</summary>
    public class InspectionTests
    {
        [Theory]
        [InlineData("1256", "Radon Checks Ltd")]
        [InlineData("1276", "Clearwater Home Inspections")]
        public void SaveWritesTheCompanyToTheMonitorOnlyWithAValidPin(string pin, string companyOnMonitor)
        {
            MainWindow.Run(new[] { "company: Clearwater Home Inspections", "pin: 1111" }, form =>
            {
                MainWindow.Field<TextBox>(form, "txtCompany").Text = "Radon Checks Ltd";
                MainWindow.Field<MaskedTextBox>(form, "txtPIN").Text = pin;
                // A refused PIN gets a message; a valid one none.
                Assert.Equal("1276" == pin ? 1 : 0, MainWindow.Click(form, "btnSaveInspectionTab_Click"));

                // Reading the device data overwrites both boxes with the monitor's values. With
                // PIN 1256 the save went through, so the new company and that PIN come back. With
                // 1276 the monitor keeps its company and PIN 1111.
                MainWindow.Click(form, "EventGettDeviceData");
                Assert.Equal(companyOnMonitor, MainWindow.Field<TextBox>(form, "txtCompany").Text);
                Assert.Equal("1276" == pin ? "1111" : pin, MainWindow.Field<MaskedTextBox>(form, "txtPIN").Text);
            });
        }

        [Fact]
        public void SyncSetsTheMonitorClockToThePCsAndRefreshReadsItBack()
        {
            MainWindow.Run(new[] { "clock: 2020-01-01 00:00:00" }, form =>
            {
                var label = MainWindow.Field<Label>(form, "lblDisplayMonitorDateTime");
                MainWindow.Click(form, "EventRefreshTime");
                Assert.Equal(2020, DateTime.Parse(label.Text, CultureInfo.CurrentCulture).Year);

                MainWindow.Click(form, "EventSyncSystemTime");
                // Clearing the label means the next check can only pass on text written by the
                // refresh after the sync. The ±5 second range allows for the time the clicks take.
                label.Text = string.Empty;
                MainWindow.Click(form, "EventRefreshTime");
                Assert.InRange((DateTime.Now - DateTime.Parse(label.Text, CultureInfo.CurrentCulture)).TotalSeconds, -5, 5);
            });
        }
    }
}
