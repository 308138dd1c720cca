/*
 * Draws one radon test as a time-series chart, either from a connected monitor or from stored test
 * results. Both BuildChart overloads reactivate and clear the six series, then pick pCi/l or Bq/m3
 * titles and the action level from the test's units. Each record becomes one point on every
 * series, placed one measurement interval after the previous one. After the points are added, the
 * bottom axis spans the first to the last point with one label step per interval, the right axis
 * gets a fixed range, and the left maximum is set from the peak radon value. The device overload
 * converts raw alpha counts with per-channel calibration weights and scales fixed-point readings,
 * while the stored-results overload plots values as stored. ResetChart hides the series until the
 * next build, and the properties expose the inner chart's size, series and image exporters.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Steema.TeeChart;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Export;
using Steema.TeeChart.Styles;

using GalteTia.Device.Interface.Devices;

using GalteTia.Device.Interface;
namespace GalteTia.RadonMonitor.GUI
{
	/// <summary>
	/// Chart control with six series: radon and the action level on the left axis, temperature,
	/// pressure and humidity on the right axis, and motion markers drawn at zero.
	/// </summary>
	public class Radon1030Chart : UserControl
	{
		#region Attributes
		private const byte mTestNumber = 0;
		/// <summary>
		/// Set by the device overload of BuildChart to the device passed in, and read from there
		/// for the header, calibration factors and data rows.
		/// </summary>
		private RadonMonitorDevice mRadonDevice;
		private IContainer components;
		/// <summary>
		/// The docked chart that owns all six series and the four axes the build methods configure.
		/// </summary>
		private TChart RadonChart;
		/// <summary>
		/// Temperature, pressure and humidity are bound to the right axis in InitializeComponent,
		/// while radon keeps the default vertical axis.
		/// </summary>
		private Steema.TeeChart.Styles.FastLine TemperatureSeries;
		private Steema.TeeChart.Styles.FastLine PressureSeries;
		private Steema.TeeChart.Styles.FastLine HumiditySeries;
		private Steema.TeeChart.Styles.FastLine RadonSeries;
		/// <summary>
		/// A points series, so each motion event shows as a separate marker rather than a joined
		/// line.
		/// </summary>
		private Steema.TeeChart.Styles.Points MotionSeries;
		/// <summary>
		/// Gets one point per row at a constant level, which draws a horizontal action-level line
		/// across the test.
		/// </summary>
		private Steema.TeeChart.Styles.Line ActionSeries;
		#endregion

		#region Constructors
		public Radon1030Chart()
		{
			// Creates the chart and its series. Every other member assumes these fields are
			// non-null.
			InitializeComponent();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Only deactivates the series and clears the title. The points stay in place until the
		/// next BuildChart clears them and turns the series back on.
		/// </summary>
		public void ResetChart()
		{
			// Deactivating every series hides the plot but keeps its points. Both build methods
			// set AllActive back to true before plotting.
			RadonChart.Chart.Series.AllActive = false;
			RadonChart.Header.Text = string.Empty;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reports the inner chart's size. It is docked to fill, so this tracks the control's size.
		/// </summary>
		internal Size ChartSize
		{
			get
			{
				return ((Control)(RadonChart)).Size;
			}
			
		}

		/// <summary>
		/// The plotted radon, temperature, pressure and humidity series and the motion markers, in
		/// that order, so the values the chart computed can be read back.
		/// </summary>
		internal Series[] PlottedSeries
		{
			get
			{
				return new Series[] { RadonSeries, TemperatureSeries, PressureSeries, HumiditySeries, MotionSeries };
			}
		}
		#endregion

		#region Functions
		/// <summary>
		/// Plots test pTestNumber from a connected device. Test numbers start at 1, and rmNewHeader
		/// is read at pTestNumber - 1, so 0 gives index -1; the outer catch swallows that and the
		/// chart stays blank.
		/// </summary>
		internal void BuildChart(RadonMonitorDevice pRadonDevice, byte pTestNumber)
		{

			// Every step below runs inside this try. A failure after the series are cleared leaves
			// them holding only the points added so far, with no message shown.
			try
			{
				// Returns before anything is cleared, so the chart keeps whatever it showed
				// before.
				if ( !pRadonDevice.IsConnected )
				{
					MessageBox.Show(this,"Radon device is not Connected!");
					return;
				}
				// Undoes a prior ResetChart. Radon has no explicit Active line below, so it relies
				// on this.
				RadonChart.Chart.Series.AllActive = true;
				RadonChart.Axes.Left.Title.Caption = "Radon Concentration";
				RadonChart.Axes.Left.Labels.Visible = true;
				// Automatic scaling is switched off so the Maximum assigned at the end of the
				// build is the one used.
				RadonChart.Axes.Left.AutomaticMaximum = false;
				RadonChart.Axes.Left.Automatic = false;

				RadonChart.Axes.Right.Title.Caption = "Temperature, Pressure, % Humidity";
				RadonChart.Axes.Right.Labels.Visible = true;
				RadonChart.Axes.Right.Visible = true;

				HumiditySeries.Visible = true;
				TemperatureSeries.Visible = true;
				PressureSeries.Visible = true;

				MotionSeries.Visible = true;
				ActionSeries.Visible = true;
				HumiditySeries.Active = true;
				TemperatureSeries.Active = true;
				PressureSeries.Active = true;

				MotionSeries.Active = true;
				ActionSeries.Active = true;
				HumiditySeries.ShowInLegend = true;
				TemperatureSeries.ShowInLegend = true;
				PressureSeries.ShowInLegend = true;

				MotionSeries.ShowInLegend = true;
				ActionSeries.ShowInLegend = true;
				// Clearing first keeps a rebuild from appending a second test onto the first.
				RadonSeries.Clear();
				TemperatureSeries.Clear();
				HumiditySeries.Clear();
				PressureSeries.Clear();

				MotionSeries.Clear();
				MotionSeries.Clear();
				ActionSeries.Clear();
				mRadonDevice = pRadonDevice;
				
				// A fixed en-US culture means an interval string such as "0.5" parses with a dot
				// separator whatever the user's locale is.
				System.Globalization.CultureInfo lCIUS= new System.Globalization.CultureInfo("en-US");
				Int16 lTestIndex = Convert.ToInt16(pTestNumber-1, lCIUS);
				// The header must be fetched before rmNewHeader is indexed, and GetCalFactors must
				// run before CalibrationFactors is read below.
				mRadonDevice.GetTestDataHeader(pTestNumber);
				mRadonDevice.GetAllMeasurementData(pTestNumber);
				mRadonDevice.GetCalFactors();

				
				// Six factors are read by index 0 to 5. A shorter array throws, and the outer
				// catch ends the build.
				float[] lCalFactors = mRadonDevice.RadonMonitorDeviceInfo.CalibrationFactors;
				double CalFactorD1;
				double CalFactorD2;
				double CalFactorD3;
				double CalFactorD4;
				double CalFactorD5;
				double CalFactorD6;
				// The translated interval string is parsed as hours wherever it is used. A
				// non-numeric string throws FormatException into the outer catch.
				string lMeasurementInterval = UILogic.TranslateCommandIndex(UILogic.Command.INTERVAL,mRadonDevice.rmNewHeader[lTestIndex].IntervalIndex);
				string lDurationIndex = UILogic.TranslateCommandIndex(UILogic.Command.DURATION,mRadonDevice.rmNewHeader[lTestIndex].DurationIndex);
				string lUnitOfMeasure = UILogic.TranslateCommandIndex(UILogic.Command.UNITS,mRadonDevice.rmNewHeader[lTestIndex].UnitsIndex);
				string lDelayIndex = UILogic.TranslateCommandIndex(UILogic.Command.DELAY, mRadonDevice.rmNewHeader[lTestIndex].DelayIndex);

				// A UnitsIndex of 1 selects pCi/l. Any other index selects Bq/m3, for both the
				// titles and the scaling.
				if ( 1 == mRadonDevice.rmNewHeader[lTestIndex].UnitsIndex)  //PCI_L
				{
					RadonSeries.Title = "Radon pCi/l";
					TemperatureSeries.Title = "Temp F";
					PressureSeries.Title = "Press inHg";
					ActionSeries.Title = "Action Level 4 pCi/l";

					RadonChart.Axes.Left.Title.Caption = "RADON Concentration pCi/l";

					// Each channel's weight is 1 / calibration factor / interval in hours. For
					// example, a factor of 2.0 with a "1" hour interval gives 0.5 per count.
					CalFactorD1 = (Convert.ToDouble(1/(double)(lCalFactors[0]), lCIUS))
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD2 = (Convert.ToDouble(1/(double)(lCalFactors[1]), lCIUS))
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD3 = (Convert.ToDouble(1/(double)(lCalFactors[2]), lCIUS))
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD4 = (Convert.ToDouble(1/(double)(lCalFactors[3]), lCIUS))
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD5 = (Convert.ToDouble(1/(double)(lCalFactors[4]), lCIUS))
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD6 = (Convert.ToDouble(1/(double)(lCalFactors[5]), lCIUS))
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
				}
				else
				{
					RadonSeries.Title = "Radon Bq/m3";
					TemperatureSeries.Title = "Temp C";
					PressureSeries.Title = "Press kPa";
					ActionSeries.Title = "Action Level 148 Bq/m3";

					RadonChart.Axes.Left.Title.Caption = "RADON Concentration Bq/m3";

					// As in the pCi/l branch, but scaled by 37, since 1 pCi/l is 37 Bq/m3. A
					// factor of 2.0 with a 1 hour interval gives 18.5.
					CalFactorD1 = (Convert.ToDouble(37/(double)lCalFactors[0], lCIUS)) / 
						Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD2 = (Convert.ToDouble(37/(double)lCalFactors[1], lCIUS)) 
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD3 = (Convert.ToDouble(37/(double)lCalFactors[2], lCIUS)) 
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD4 = (Convert.ToDouble(37/(double)lCalFactors[3], lCIUS)) 
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD5 = (Convert.ToDouble(37/(double)lCalFactors[4], lCIUS)) 
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
					CalFactorD6 = (Convert.ToDouble(37/(double)lCalFactors[5], lCIUS)) 
						/ Convert.ToDouble(lMeasurementInterval, lCIUS);
				}
				
				// The record count comes from the header, not from the length of rmNewData, so the
				// loop trusts the header.
				int mNoOfDataRecords = mRadonDevice.rmNewHeader[lTestIndex].NumberOfDataRecords;
				// Row 0 is never plotted, so fewer than two records leaves the series cleared and
				// empty.
				if ( mNoOfDataRecords <= 1 )
				{
					if( 1 == pTestNumber)
					{
						return;
					}
					return;
				}

				string lTempYear = mRadonDevice.rmNewHeader[lTestIndex].Year.ToString();
				// Two-digit years are read as 20xx, so 15 becomes 2015.
				if( 2 == lTempYear.Length)
				{
					lTempYear = "20" + lTempYear;
				}
				// The four-digit year string is parsed back to a number for the DateTime
				// constructor below.
				Int16 lYear = Convert.ToInt16(lTempYear, lCIUS);
				DateTime lStartDateTime = new DateTime();
				try
				{
					// The header fields must form a valid local date and time. For example, month
					// 13 or day 0 raises ArgumentOutOfRangeException.
					lStartDateTime =
						new DateTime(
						lYear,
						mRadonDevice.rmNewHeader[lTestIndex].Month,
						mRadonDevice.rmNewHeader[lTestIndex].DayOfMonth,
						mRadonDevice.rmNewHeader[lTestIndex].Hour,
						mRadonDevice.rmNewHeader[lTestIndex].Min,
						mRadonDevice.rmNewHeader[lTestIndex].Sec,
						DateTimeKind.Local);
				}
				catch(ArgumentOutOfRangeException ex)
				{
					// Rethrowing only reaches the outer catch, which ends the build without a
					// message. Other failures leave lStartDateTime at DateTime's default.
					throw(ex);
				}
				catch (Exception)
				{
				}
				double lMaxCount=0;
				double mAvgTemp = 0,mAvgPress = 0,mAvgPct = 0;
				double mSumTemp = 0,mSumPress = 0,mSumPct = 0;
				double mTemp = 0,mPressure = 0,mPercent = 0;
				double mPressure2 = 0; 
				double mPressInHg = 0;
			    double mTempF = 0;
				double mHumidity = 0;
				string mFlags = string.Empty;

				DateTime lCurrentDateTime = lStartDateTime;
				// Row n is plotted at start + n intervals. Row 1 is the first plotted row, so it
				// lands one interval after the header time.
				lCurrentDateTime = lCurrentDateTime.AddHours(Convert.ToDouble(lMeasurementInterval, lCIUS));
					
				// Holds the time of row 1, the first plotted point, and later becomes the bottom
				// axis minimum.
				DateTime lLastDateTime = lCurrentDateTime;

				for (int lRow = 1; lRow < mNoOfDataRecords; lRow++)
				{
					// Each alpha channel count is multiplied by its own weight. For example, six
					// counts of 10, each weighted 0.5, sum to 30, and the division below gives 5.
					double lCalcRadon =  mRadonDevice.rmNewData[lRow].Alpha1 * CalFactorD1
						+ mRadonDevice.rmNewData[lRow].Alpha2 * CalFactorD2
						+ mRadonDevice.rmNewData[lRow].Alpha3 * CalFactorD3
						+  mRadonDevice.rmNewData[lRow].Alpha4 * CalFactorD4
						+ mRadonDevice.rmNewData[lRow].Alpha5 * CalFactorD5
						+ mRadonDevice.rmNewData[lRow].Alpha6 * CalFactorD6;
					// The weighted sum of the six alpha channels is averaged over the channels.
					lCalcRadon /= 6;

					// Tracks the peak radon value for the left axis maximum. It starts at 0, so
					// the peak is never below 0.
					if (lMaxCount < lCalcRadon)
						lMaxCount = lCalcRadon;

					// The raw values are fixed-point. Humidity and temperature are in tenths and
					// pressure in hundredths, so a humidity of 455 becomes 45.5.
					mPercent = Math.Round( mRadonDevice.rmNewData[lRow].Humidity * 0.1, 1);
					// A raw pressure of 2992 gives 29.92, which rounds to 29.9.
					mPressure2 = Math.Round( mRadonDevice.rmNewData[lRow].Pressure * 0.01, 1);
					mTemp = Math.Round( mRadonDevice.rmNewData[lRow].Temperature * 0.1, 1);
				
					// The sums repeat the same rounded conversions as the values above, so they
					// add exactly what is plotted.
					mSumTemp += Math.Round( mRadonDevice.rmNewData[lRow].Temperature * 0.1, 1);
					mSumPress += Math.Round( mRadonDevice.rmNewData[lRow].Pressure * 0.01, 1);
					mSumPct += Math.Round( mRadonDevice.rmNewData[lRow].Humidity * 0.1, 1);
					// Flags is turned into text so it can be compared, after trimming, with "1"
					// below.
					mFlags = Convert.ToString(mRadonDevice.rmNewData[lRow].Flags);

					// From here on, mHumidity holds the temperature that TemperatureSeries plots.
					// In pCi/l it is converted to Fahrenheit, so 20.0 becomes 68.0.
					if (1 == mRadonDevice.rmNewHeader[lTestIndex].UnitsIndex) // PCI_L
					{
						mTempF = Math.Round(mTemp * 9.0 / 5.0 + 32.0, 1);
						mHumidity = mTempF;
						// In pCi/l the scaled pressure is plotted unchanged, for example 29.9.
						mPressInHg = mPressure2; 
					}
					else
					{
						mHumidity = mTemp;
						// A scaled value of 29.9 gives 33.8639 × 2.99, about 101.25.
						mPressure = 33.8639 * (mPressure2 / 10.0);
						mPressInHg = mPressure;
					}

					// All series share lCurrentDateTime, so the points of one row line up
					// vertically.
					RadonSeries.Add(lCurrentDateTime, lCalcRadon);

					TemperatureSeries.Add(lCurrentDateTime, mHumidity);
					PressureSeries.Add(lCurrentDateTime, mPressInHg);
					HumiditySeries.Add(lCurrentDateTime, mPercent);
					// The level follows the same UnitsIndex test as the titles: 4 for pCi/l and
					// 148 otherwise.
					ActionSeries.Add(
						lCurrentDateTime, 
						1 == mRadonDevice.rmNewHeader[lTestIndex].UnitsIndex ? 4 : 148
						);
					// A flag of "1" marks a motion event. The marker is drawn at y = 0 on the time
					// axis.
					if ( "1" == mFlags.Trim() )
					{
						MotionSeries.Add(lCurrentDateTime, 0.0);
					}
					// Advances by the interval in hours. With a "2" interval, rows 1, 2 and 3 sit
					// at start + 2 h, + 4 h and + 6 h.
					lCurrentDateTime = lCurrentDateTime.AddHours(Convert.ToDouble(lMeasurementInterval, lCIUS));
				}
				// Only rows 1..N-1 were summed, hence the N - 1 divisor.
				mAvgPct = mSumPct / (mNoOfDataRecords - 1);
				mAvgPress = mSumPress / (mNoOfDataRecords - 1);
				mAvgTemp = mSumTemp / (mNoOfDataRecords - 1);

				// The title takes the serial number from the device info, not from the test
				// header.
				RadonChart.Header.Text = string.Format("Continuous Radon Monitor Model 1030 S/N: {0}", mRadonDevice.RadonMonitorDeviceInfo.SerialNumber);
			
				RadonChart.Axes.Bottom.Visible = true;

				// The loop has already advanced one interval past the last point, so it is stepped
				// back. The axis then spans exactly the first to the last plotted point.
				RadonChart.Axes.Bottom.SetMinMax(lLastDateTime, lCurrentDateTime.AddHours(- Convert.ToDouble(lMeasurementInterval, lCIUS)));
				// TeeChart date-time axes are measured in days. A 1 hour interval gives 1/24,
				// about 0.0417.
				double timeSpan = (Convert.ToDouble(lMeasurementInterval, lCIUS))/24.0; // timeSpan is a fraction of a day
                RadonChart.Axes.Bottom.Increment = timeSpan;

				
				RadonChart.Axes.Right.AutomaticMaximum = false;
				RadonChart.Axes.Right.Automatic= false;

				RadonChart.Axes.Right.Minimum = 0;
				RadonChart.Axes.Right.Maximum =100;

				RadonChart.Axes.Left.AutomaticMaximum = false;
				RadonChart.Axes.Left.Automatic= false;
				RadonChart.Axes.Left.Maximum = (lMaxCount * 1.05) > 4 ? Convert.ToDouble((lMaxCount * 1.05), lCIUS) : 4.5;
				
				RadonChart.Axes.Right.AutomaticMaximum = false;
				RadonChart.Axes.Right.Automatic= false;
				
				RadonChart.Axes.Left.AutomaticMaximum = false;
				RadonChart.Axes.Left.Automatic = false;

				// The right axis is fixed at 0 to 100 for pCi/l and 0 to 120 for Bq/m3. The left
				// maximum uses the 1.2 headroom rule in both cases.
				if ( 1 == mRadonDevice.rmNewHeader[lTestIndex].UnitsIndex)//PCI_L
				{
					RadonChart.Axes.Right.Minimum = 0;
					RadonChart.Axes.Right.Maximum = 100;
					// The maximum gets 20% headroom, with a floor of 4.5 so the 4 pCi/l action
					// line always shows. A peak of 3 gives 4.5 and a peak of 10 gives 12.
					RadonChart.Axes.Left.Maximum = (lMaxCount * 1.2) >4 ? Convert.ToDouble((lMaxCount * 1.2)) : 4.5;
				}
				else
				{
					RadonChart.Axes.Right.Minimum = 0;
					RadonChart.Axes.Right.Maximum = 120;
					// Same rule in Bq/m3, with a floor of 160 above the 148 action line. A peak of
					// 100 gives 160 and a peak of 200 gives 240.
					RadonChart.Axes.Left.Maximum = (lMaxCount * 1.2) > 148 ? Convert.ToDouble(lMaxCount * 1.2) : 160;
				}
			}
 
			catch(Exception)
			{
			}
		}
		/// <summary>
		/// builds the chart from TestHeader, TestResults, MeasurementDataCollection, CalibrationFactor
		/// </summary>
		/// <param name="pTestHeader"></param>
		/// <param name="pTestResults"></param>
		/// <param name="pColMeasurements"></param>
		/// <param name="pCalibrationFactors"></param>
		internal void BuildChart(TestResults pTestHeader, TestResults pTestResults, 
			TestResults.MeasurementDataCollection pColMeasurements, 
			TestResults.CalibrationFactors pCalibrationFactors)
		{
			// Unlike the device overload, stored date strings are parsed with the current culture.
			System.Globalization.CultureInfo lCIUS= System.Globalization.CultureInfo.CurrentCulture;

			// Runs the same reset sequence as the device overload: reactivate, restore captions,
			// visibility and legend entries, then clear each series. There is no connection check
			// and no outer catch, so exceptions reach the caller.
			RadonChart.Chart.Series.AllActive = true;
			RadonChart.Axes.Left.Title.Caption = "RADON Concentration";
			RadonChart.Axes.Left.Labels.Visible = true;
			RadonChart.Axes.Left.AutomaticMaximum = false;
			RadonChart.Axes.Left.Automatic = false;

			RadonChart.Axes.Right.Title.Caption = "Temperature, Pressure, % Humidity";
			RadonChart.Axes.Right.Labels.Visible = true;
			RadonChart.Axes.Right.Visible = true;

			HumiditySeries.Visible = true;
			TemperatureSeries.Visible = true;
			PressureSeries.Visible = true;

			MotionSeries.Visible = true;
			ActionSeries.Visible = true;
			HumiditySeries.Active = true;
			TemperatureSeries.Active = true;
			PressureSeries.Active = true;

			MotionSeries.Active = true;
			ActionSeries.Active = true;
			HumiditySeries.ShowInLegend = true;
			TemperatureSeries.ShowInLegend = true;
			PressureSeries.ShowInLegend = true;

			MotionSeries.ShowInLegend = true;
			ActionSeries.ShowInLegend = true;
				
			RadonSeries.Clear();
			TemperatureSeries.Clear();
			HumiditySeries.Clear();
			PressureSeries.Clear();

			MotionSeries.Clear();
			MotionSeries.Clear();
			ActionSeries.Clear();

			string lMeasurementInterval = string.Empty;
			string lDurationIndex = string.Empty;
			string lUnitOfMeasure = string.Empty;
			string lDelayIndex = string.Empty;
				
			double CalFactorD1;
			double CalFactorD2;
			double CalFactorD3;
			double CalFactorD4;
			double CalFactorD5;
			double CalFactorD6;
				
			// The unit text is compared after trimming and upper-casing. Anything other than
			// "PCI/L" is treated as Bq/m3.
			if ( "PCI/L" == pTestResults.UnitOfMeasure.ToUpper().Trim()) 
			{
				RadonSeries.Title = "Radon pCi/l";
				TemperatureSeries.Title = "Temp F";
				PressureSeries.Title = "Press inHg";
				ActionSeries.Title = "Action Level 4 pCi/l";

				RadonChart.Axes.Left.Title.Caption = "RADON Concentration pCi/l";

				// MeasurementInterval is used as a number of hours. For example, a factor of 4
				// with an interval of 2 gives 0.125.
				CalFactorD1 = (1/(double)(pCalibrationFactors.CalibrationFactor1)) 
					/ pTestResults.MeasurementInterval;
				CalFactorD2 = (1 / (double)(pCalibrationFactors.CalibrationFactor2)) 
					/ pTestResults.MeasurementInterval;
				CalFactorD3 = (1 / (double)(pCalibrationFactors.CalibrationFactor3)) 
					/ pTestResults.MeasurementInterval;
				CalFactorD4 = (1 / (double)( pCalibrationFactors.CalibrationFactor4)) 
					/ pTestResults.MeasurementInterval;
				CalFactorD5 = (1 / (double)( pCalibrationFactors.CalibrationFactor5)) 
					/ pTestResults.MeasurementInterval;
				CalFactorD6 = (1 / (double)( pCalibrationFactors.CalibrationFactor6)) 
					/ pTestResults.MeasurementInterval;
			}
			else
			{
				RadonSeries.Title = "Radon Bq/m3";
				TemperatureSeries.Title = "Temp C";
				PressureSeries.Title = "Press kPa";
				ActionSeries.Title = "Action Level 148 Bq/m3";

				RadonChart.Axes.Left.Title.Caption = "RADON Concentration Bq/m3";

				CalFactorD1 = (37 / (double)pCalibrationFactors.CalibrationFactor1) 
					/ pTestResults.MeasurementInterval;
				CalFactorD2 = (37 / (double)pCalibrationFactors.CalibrationFactor2) 
					/ pTestResults.MeasurementInterval;
				CalFactorD3 = (37 / (double)pCalibrationFactors.CalibrationFactor3) 
					/ pTestResults.MeasurementInterval;
				CalFactorD4 = (37 / (double)pCalibrationFactors.CalibrationFactor4) 
					/ pTestResults.MeasurementInterval;
				CalFactorD5 = (37 / (double)pCalibrationFactors.CalibrationFactor5) 
					/ pTestResults.MeasurementInterval;
				CalFactorD6 = (37 / (double)pCalibrationFactors.CalibrationFactor6) 
					/ pTestResults.MeasurementInterval;
			}
			
			// The code assumes at least one measurement, since element 0 supplies the start time.
			int mNoOfDataRecords = pColMeasurements.Count;

			DateTime lStartDateTime = new DateTime();
			// start at the 0th row
			try
			{
				// A parse failure other than ArgumentOutOfRangeException is swallowed. The plot
				// then starts at DateTime's default value.
				lStartDateTime = Convert.ToDateTime(pColMeasurements[0].DateTime, lCIUS);
			}
			catch(ArgumentOutOfRangeException ex)
			{
				// This method has no enclosing catch, so an out-of-range date reaches the caller
				// of BuildChart.
				throw(ex);
			}
			catch (Exception)
			{
			}
			double lMaxCount=0;
			double mAvgTemp = 0,mAvgPress = 0, mAvgPct = 0;
			double mSumTemp = 0,mSumPress = 0, mSumPct = 0;
			double mTemp = 0;
			double mPressure2 = 0; 
			double mHumidity = 0;
			string mFlags = "";

			// plot the date time, and move forward from the starttime
			DateTime lCurrentDateTime = lStartDateTime;

			double lCalcRadon = 0;

			// Stored results start at row 0 and are plotted as stored, with no fixed-point scaling
			// or unit conversion.
			for (int y = 0; y < mNoOfDataRecords; y++)
			{
				// Counts is plotted as the radon value directly, and the peak is tracked as in the
				// device overload.
				lCalcRadon = Convert.ToDouble( pColMeasurements[y].Counts);
				if ( lMaxCount < lCalcRadon )
				{
					lMaxCount = lCalcRadon;
				}
				// Temperature, pressure and humidity all go to the right axis without rounding or
				// unit changes.
				mTemp = Convert.ToDouble(pColMeasurements[y].Temp);
				mPressure2 = Convert.ToDouble(pColMeasurements[y].Pressure); 
				mHumidity =  Convert.ToDouble(pColMeasurements[y].Humidity);


				mSumTemp += mTemp;
				mSumPress += mPressure2;
				mSumPct += mHumidity;
				mFlags = pColMeasurements[y].Flags;

				RadonSeries.Add(lCurrentDateTime, lCalcRadon);

				TemperatureSeries.Add(lCurrentDateTime, mTemp);
				PressureSeries.Add(lCurrentDateTime, mPressure2);
				HumiditySeries.Add(lCurrentDateTime, mHumidity);
				// The action level follows the same unit text test as the titles: 4.0 for "PCI/L"
				// and 148.0 otherwise.
				if ("PCI/L" == pTestResults.UnitOfMeasure.ToUpper().Trim())
				{
					ActionSeries.Add(lCurrentDateTime, 4.0);
				}
				else
				{
					ActionSeries.Add(lCurrentDateTime, 148.0);
				}
				// Stored results mark motion with "M", whereas device data marks it with "1".
				if ( "M" == mFlags.Trim() )
				{
					MotionSeries.Add(lCurrentDateTime, 0.0);
				}
				// Each point advances by the interval in hours, so row y lands at start + y
				// intervals.
				lCurrentDateTime = lCurrentDateTime.AddHours(pTestResults.MeasurementInterval);
			}
			mAvgPct = mSumPct / (mNoOfDataRecords - 1);
			mAvgPress = mSumPress / (mNoOfDataRecords - 1);
			mAvgTemp = mSumTemp / (mNoOfDataRecords - 1);

			// The serial number comes from pTestHeader, while the units, interval and calibration
			// come from pTestResults.
			RadonChart.Header.Text = string.Format("Continuous Radon Monitor Model 1030 S/N: {0}", 
				pTestHeader.SerialNumber);
			
			RadonChart.Axes.Bottom.Visible = true;

			// Stepping back one interval makes the axis end on the last plotted point.
			RadonChart.Axes.Bottom.SetMinMax(lStartDateTime, lCurrentDateTime.AddHours(
				- pTestResults.MeasurementInterval)
				);
			// An interval of 0.5 hours gives 0.5 / 24, about 0.0208 of a day, per label step.
			double timeSpan = pTestResults.MeasurementInterval/24.0; // timeSpan is a fraction of a day
			RadonChart.Axes.Bottom.Increment = timeSpan;

				
			// Automatic scaling is turned off on both vertical axes so the fixed limits below take
			// effect.
			RadonChart.Axes.Right.AutomaticMaximum = false;
			RadonChart.Axes.Right.Automatic= false;
			RadonChart.Axes.Left.AutomaticMaximum = false;
			RadonChart.Axes.Left.Automatic= false;
			// Repeats the unit test used for the titles, so the axis ranges match the series
			// titles.
			if ("PCI/L" == pTestResults.UnitOfMeasure.ToUpper().Trim()) // PCI_L
			{
				RadonChart.Axes.Right.Minimum = 0;
				RadonChart.Axes.Right.Maximum = 100;
				// A peak of 5 gives 6, and a peak of 2 gives the 4.5 floor, so the 4 pCi/l action
				// line stays in view.
				RadonChart.Axes.Left.Maximum= 
					Convert.ToDouble((lMaxCount * 1.2) > 4? (lMaxCount * 1.2) : 4.5);
			}
			else
			{
				RadonChart.Axes.Right.Minimum = 0;
				RadonChart.Axes.Right.Maximum = 120;
				// This uses the same headroom and floor rule as the device overload: the maximum
				// is 20% above the peak, but never below 160.
				RadonChart.Axes.Left.Maximum= Convert.ToDouble((lMaxCount * 1.2) > 148  ? 
					Convert.ToDouble(lMaxCount * 1.2) 
					: 160);
			}
		}//BuildChart(TestHeader, TestResults, MeasurementDataCollection, CalibrationFactor)


		#endregion
		#region Form Helpers

		#endregion

		/// <summary>
		/// Exporters bound to the inner TChart, so exports show the current series and axes.
		/// </summary>
		internal JPEGFormat ExportJPEG
		{
			get { return RadonChart.Export.Image.JPEG; }
		}

		/// <summary>
		/// The PDF exporter, like the JPEG one, renders the chart's current state.
		/// </summary>
		internal PDFFormat ExportPDF
		{
			get { return RadonChart.Export.Image.PDF; }
		}

		#region Component Designer generated code

		/// <summary>
		/// Disposes the designer container when disposing, then lets the base UserControl dispose
		/// its child controls, which include RadonChart.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the chart with 2D view, a bottom legend with check boxes for toggling series, and
		/// zoom disabled. It creates the six series and adds them to the chart in the order radon,
		/// motion, action, temperature, pressure, humidity. Temperature, pressure and humidity are
		/// placed on the right axis with date-time X values. The chart is docked to fill the
		/// control, which is why ChartSize tracks the control. The initial bottom increment is
		/// replaced by each BuildChart call.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Radon1030Chart));
			this.RadonChart = new TChart();
			this.RadonSeries = new Steema.TeeChart.Styles.FastLine();
			this.MotionSeries = new Steema.TeeChart.Styles.Points();
			this.ActionSeries = new Steema.TeeChart.Styles.Line();
			this.TemperatureSeries = new Steema.TeeChart.Styles.FastLine();
			this.PressureSeries = new Steema.TeeChart.Styles.FastLine();
			this.HumiditySeries = new Steema.TeeChart.Styles.FastLine();
			this.SuspendLayout();
			// 
			// RadonChart
			// 
			this.RadonChart.Aspect.ColorPaletteIndex = 0;
			this.RadonChart.Aspect.View3D = false;
			this.RadonChart.Axes.Bottom.Increment = 0.020833333333333332;
			this.RadonChart.Axes.Bottom.Labels.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Bottom.Labels.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Bottom.Labels.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Bottom.Labels.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Bottom.Title.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Bottom.Title.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Bottom.Title.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Bottom.Title.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Depth.Labels.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Depth.Labels.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Depth.Labels.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Depth.Labels.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Depth.Title.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Depth.Title.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Depth.Title.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Depth.Title.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.DepthTop.Labels.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.DepthTop.Labels.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.DepthTop.Labels.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.DepthTop.Labels.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.DepthTop.Title.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.DepthTop.Title.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.DepthTop.Title.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.DepthTop.Title.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Left.Labels.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Left.Labels.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Left.Labels.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Left.Labels.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Left.Title.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Left.Title.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Left.Title.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Left.Title.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Right.Grid.Visible = false;
			this.RadonChart.Axes.Right.Labels.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Right.Labels.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Right.Labels.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Right.Labels.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Right.Title.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Right.Title.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Right.Title.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Right.Title.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Top.Labels.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Top.Labels.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Top.Labels.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Top.Labels.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Axes.Top.Labels.DateTimeFormat = "M/d/yyyy";
			this.RadonChart.Axes.Top.Title.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Axes.Top.Title.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Axes.Top.Title.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Axes.Top.Title.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.BackColor = Color.White;
			this.RadonChart.Cursor = Cursors.Default;
			this.RadonChart.Dock = DockStyle.Fill;
			this.RadonChart.Footer.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Footer.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Footer.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Footer.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Header.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Header.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Header.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Header.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Header.Font.Bold = true;
			this.RadonChart.Header.Font.Brush.Color = Color.FromArgb(0, 0, 255);
			this.RadonChart.Header.Font.Size = 14;
			this.RadonChart.Header.Font.SizeFloat = 14F;
			this.RadonChart.Header.Lines = new string[] {
				""};
			this.RadonChart.Legend.Alignment = LegendAlignments.Bottom;
			this.RadonChart.Legend.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Legend.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Legend.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Legend.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Legend.CheckBoxes = true;
			this.RadonChart.Legend.Title.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Legend.Title.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Legend.Title.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Legend.Title.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Location = new Point(0, 0);
			this.RadonChart.Name = "RadonChart";
			this.RadonChart.Panel.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Panel.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Panel.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Panel.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Zoom.Brush.Color = Color.White;
			this.RadonChart.Zoom.Brush.ForegroundColor = Color.White;
			this.RadonChart.Zoom.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Zoom.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Zoom.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Panel.Pen.Visible = true;
			this.RadonChart.Panel.Pen.Width = 5;
			this.RadonChart.Panel.Shadow.Brush.Color = Color.FromArgb(255, 255, 255);
			this.RadonChart.Series.Add(this.RadonSeries);
			this.RadonChart.Series.Add(this.MotionSeries);
			this.RadonChart.Series.Add(this.ActionSeries);
			this.RadonChart.Series.Add(this.TemperatureSeries);
			this.RadonChart.Series.Add(this.PressureSeries);
			this.RadonChart.Series.Add(this.HumiditySeries);
			this.RadonChart.Size = new Size(635, 426);
			this.RadonChart.SubFooter.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.SubFooter.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.SubFooter.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.SubFooter.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.SubHeader.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.SubHeader.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.SubHeader.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.SubHeader.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.TabIndex = 0;
			this.RadonChart.Walls.Back.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Walls.Back.Bevel.ColorTwo = Color.FromArgb(128, 128, 128);
			this.RadonChart.Walls.Back.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Walls.Back.Bevel.StringColorTwo = "FF808080";
			this.RadonChart.Walls.Back.BorderRound = 10;
			this.RadonChart.Walls.Back.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Back.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Back.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Back.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Back.ImageBevel.Brush.Color = Color.White;
			this.RadonChart.Walls.Back.ImageBevel.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Back.ImageBevel.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Back.ImageBevel.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Back.ImageBevel.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Back.Shadow.Brush.Color = Color.White;
			this.RadonChart.Walls.Back.Shadow.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Back.Shadow.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Back.Shadow.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Back.Shadow.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Bottom.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Walls.Bottom.Bevel.ColorTwo = Color.White;
			this.RadonChart.Walls.Bottom.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Walls.Bottom.Bevel.StringColorTwo = "FFFFFFFF";
			this.RadonChart.Walls.Bottom.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Bottom.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Bottom.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Bottom.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Bottom.ImageBevel.Brush.Color = Color.White;
			this.RadonChart.Walls.Bottom.ImageBevel.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Bottom.ImageBevel.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Bottom.ImageBevel.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Bottom.ImageBevel.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Bottom.Shadow.Brush.Color = Color.White;
			this.RadonChart.Walls.Bottom.Shadow.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Bottom.Shadow.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Bottom.Shadow.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Bottom.Shadow.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Left.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Walls.Left.Bevel.ColorTwo = Color.White;
			this.RadonChart.Walls.Left.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Walls.Left.Bevel.StringColorTwo = "FFFFFFFF";
			this.RadonChart.Walls.Left.Brush.Color = Color.White;
			this.RadonChart.Walls.Left.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Left.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Left.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Left.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Left.ImageBevel.Brush.Color = Color.White;
			this.RadonChart.Walls.Left.ImageBevel.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Left.ImageBevel.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Left.ImageBevel.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Left.ImageBevel.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Left.Shadow.Brush.Color = Color.White;
			this.RadonChart.Walls.Left.Shadow.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Left.Shadow.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Left.Shadow.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Left.Shadow.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Right.Bevel.ColorOne = Color.FromArgb(255, 255, 255);
			this.RadonChart.Walls.Right.Bevel.ColorTwo = Color.White;
			this.RadonChart.Walls.Right.Bevel.StringColorOne = "FFFFFFFF";
			this.RadonChart.Walls.Right.Bevel.StringColorTwo = "FFFFFFFF";
			this.RadonChart.Walls.Right.Brush.Color = Color.White;
			this.RadonChart.Walls.Right.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Right.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Right.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Right.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Right.ImageBevel.Brush.Color = Color.White;
			this.RadonChart.Walls.Right.ImageBevel.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Right.ImageBevel.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Right.ImageBevel.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Right.ImageBevel.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Walls.Right.Shadow.Brush.Color = Color.FromArgb(255, 255, 255);
			this.RadonChart.Walls.Right.Shadow.Brush.ForegroundColor = Color.White;
			this.RadonChart.Walls.Right.Shadow.Brush.Gradient.MiddleColor = Color.White;
			this.RadonChart.Walls.Right.Shadow.Brush.Gradient.StartColor = Color.White;
			this.RadonChart.Walls.Right.Shadow.Brush.Gradient.UseMiddle = true;
			this.RadonChart.Zoom.Allow = false;
			this.RadonChart.Zoom.Animated = true;
			this.RadonChart.Zoom.Direction = ZoomDirections.Vertical;
			// 
			// RadonSeries
			// 
			this.RadonSeries.Color = Color.FromArgb(192, 0, 0);
			this.RadonSeries.ColorEach = false;
			this.RadonSeries.LinePen.Color = Color.FromArgb(0, 0, 0);
			this.RadonSeries.LinePen.Width = 3;
			this.RadonSeries.Title = "Radon";
			this.RadonSeries.TreatNulls = TreatNullsStyle.Ignore;
			this.RadonSeries.XValues.DataMember = "X";
			this.RadonSeries.XValues.Order = ValueListOrder.Ascending;
			this.RadonSeries.YValues.DataMember = "Y";
			// 
			// MotionSeries
			// 
			this.MotionSeries.Color = Color.FromArgb(255, 0, 0);
			this.MotionSeries.ColorEach = false;
			this.MotionSeries.LinePen.Color = Color.FromArgb(153, 153, 0);
			this.MotionSeries.Pointer.Brush.Color = Color.FromArgb(255, 0, 0);
			this.MotionSeries.Pointer.Brush.Gradient.StartColor = Color.FromArgb(0, 128, 0);
			this.MotionSeries.Pointer.HorizSize = 5;
			this.MotionSeries.Pointer.Style = PointerStyles.Circle;
			this.MotionSeries.Pointer.VertSize = 5;
			this.MotionSeries.Title = "Motion Errors";
			this.MotionSeries.XValues.DataMember = "X";
			this.MotionSeries.XValues.Order = ValueListOrder.Ascending;
			this.MotionSeries.YValues.DataMember = "Y";
			// 
			// ActionSeries
			// 
			this.ActionSeries.Brush.Color = Color.FromArgb(255, 0, 0);
			this.ActionSeries.ClickableLine = false;
			this.ActionSeries.Color = Color.FromArgb(255, 0, 0);
			this.ActionSeries.ColorEach = false;
			this.ActionSeries.ColorEachLine = false;
			this.ActionSeries.Dark3D = false;
			this.ActionSeries.LineHeight = 5;
			this.ActionSeries.LinePen.Color = Color.FromArgb(0, 77, 0);
			this.ActionSeries.LinePen.Width = 3;
			this.ActionSeries.Pointer.Brush.Color = Color.FromArgb(192, 0, 0);
			this.ActionSeries.Pointer.Brush.ForegroundColor = Color.Empty;
			this.ActionSeries.Pointer.Brush.Gradient.StartColor = Color.FromArgb(0, 128, 0);
			this.ActionSeries.Pointer.Dark3D = false;
			this.ActionSeries.Pointer.HorizSize = 5;
			this.ActionSeries.Pointer.Pen.Color = Color.FromArgb(0, 77, 0);
			this.ActionSeries.Pointer.Style = PointerStyles.Diamond;
			this.ActionSeries.Pointer.VertSize = 2;
			this.ActionSeries.Title = "Action Level";
			this.ActionSeries.TreatNulls = TreatNullsStyle.Ignore;
			this.ActionSeries.XValues.DataMember = "X";
			this.ActionSeries.XValues.Order = ValueListOrder.Ascending;
			this.ActionSeries.YValues.DataMember = "Y";
			// 
			// TemperatureSeries
			// 
			this.TemperatureSeries.Color = Color.FromArgb(255, 0, 0);
			this.TemperatureSeries.ColorEach = false;
			this.TemperatureSeries.LinePen.Color = Color.FromArgb(255, 0, 0);
			this.TemperatureSeries.LinePen.Style = DashStyle.Dot;
			this.TemperatureSeries.LinePen.Width = 3;
			this.TemperatureSeries.Title = "Temperature";
			this.TemperatureSeries.TreatNulls = TreatNullsStyle.Ignore;
			this.TemperatureSeries.VertAxis = VerticalAxis.Right;
			this.TemperatureSeries.XValues.DataMember = "X";
			this.TemperatureSeries.XValues.DateTime = true;
			this.TemperatureSeries.XValues.Order = ValueListOrder.Ascending;
			this.TemperatureSeries.YValues.DataMember = "Y";
			// 
			// PressureSeries
			// 
			this.PressureSeries.Color = Color.FromArgb(0, 128, 0);
			this.PressureSeries.ColorEach = false;
			this.PressureSeries.LinePen.Color = Color.FromArgb(0, 128, 0);
			this.PressureSeries.LinePen.Style = DashStyle.Dot;
			this.PressureSeries.LinePen.Width = 3;
			this.PressureSeries.Title = "Pressure";
			this.PressureSeries.TreatNulls = TreatNullsStyle.Ignore;
			this.PressureSeries.VertAxis = VerticalAxis.Right;
			this.PressureSeries.XValues.DataMember = "X";
			this.PressureSeries.XValues.DateTime = true;
			this.PressureSeries.XValues.Order = ValueListOrder.Ascending;
			this.PressureSeries.YValues.DataMember = "Y";
			// 
			// HumiditySeries
			// 
			this.HumiditySeries.Color = Color.FromArgb(0, 128, 0);
			this.HumiditySeries.ColorEach = false;
			this.HumiditySeries.LinePen.Color = Color.FromArgb(0, 0, 192);
			this.HumiditySeries.LinePen.Style = DashStyle.Dot;
			this.HumiditySeries.LinePen.Width = 3;
			this.HumiditySeries.Title = "Rel % Humidity";
			this.HumiditySeries.TreatNulls = TreatNullsStyle.Ignore;
			this.HumiditySeries.VertAxis = VerticalAxis.Right;
			this.HumiditySeries.XValues.DataMember = "X";
			this.HumiditySeries.XValues.DateTime = true;
			this.HumiditySeries.XValues.Order = ValueListOrder.Ascending;
			this.HumiditySeries.YValues.DataMember = "Y";
			// 
			// Radon1030Chart
			// 
			this.BackColor = SystemColors.Window;
			this.Controls.Add(this.RadonChart);
			this.Name = "Radon1030Chart";
			this.Size = new Size(635, 426);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
