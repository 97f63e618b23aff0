// Plain stand-in for the host's measurement engine: the measurement base, its configs, the
// instrument services and the native sample arrays. No signal is measured.
using System;
using System.Collections;
using Keysight.SA.Data;
using Agilent.SA.Application;

namespace Keysight.NativeMemory.Arrays
{
	/// <summary>
	/// An array of float samples, empty once disposed.
	/// </summary>
	public class SingleArray : IDisposable
	{
		private float[] _samples;

		public SingleArray(float[] samples)
		{
			_samples = (float[])samples.Clone();
		}

		public int Length
		{
			get { return _samples.Length; }
		}

		public float this[int index]
		{
			get { return _samples[index]; }
		}

		public void Dispose()
		{
			_samples = new float[0];
		}
	}
}

namespace Agilent.SA.InstInterfaces
{
	public interface IMeasurement
	{
		string Name { get; }
	}

	public interface ISystemDataService
	{
		DataDictionary DataDictionary { get; }
	}

	/// <summary>
	/// The instrument's services; its system data holds a "PlatformDatabase" with no licence flags.
	/// </summary>
	public static class InstrumentServiceProvider
	{
		private class SystemDataService : ISystemDataService
		{
			public SystemDataService()
			{
				DataDictionary["PlatformDatabase"] = new Hashtable();
			}

			public DataDictionary DataDictionary { get; } = new DataDictionary();
		}

		private static readonly SystemDataService _systemData = new SystemDataService();

		public static T GetService<T>() where T : class
		{
			return _systemData as T;
		}
	}
}

namespace Agilent.SA.Measurements
{
	public enum MeasMode
	{
		Zigbee,
	}

	public class MeasConfig
	{
		public bool Support_RF2_Input_75ohm { get; set; }
		public bool SupportAmpcor { get; set; }
		public bool SupportBBIQ { get; set; }
		public bool SupportAuxWB { get; set; }
	}

	public interface IIQCaptureMeasurement : Agilent.SA.InstInterfaces.IMeasurement
	{
		void StoreRawdataToCaptureBuffer();
	}

	/// <summary>
	/// The base of a measurement: its name, its mode and configs, the raw IQ samples of its
	/// last acquisition, which the host's engine delivers, and its relation with the mode.
	/// </summary>
	public abstract class MeasurementBase : Agilent.SA.InstInterfaces.IMeasurement
	{
		protected MeasurementBase(string name, ApplicationBase application, params object[] configs)
		{
			Name = name;
			Application = application;
			Configs = configs;
		}

		public string Name { get; private set; }
		protected ApplicationBase Application { get; private set; }
		protected object[] Configs { get; private set; }
		public float[] RawIQData { get; set; }
		public string MacRelation { get; private set; }

		public void ConstructRelationWithMac(string relation)
		{
			MacRelation = relation;
		}
	}
}

namespace Agilent.SA.Measurements.DDemod
{
	public static class Names
	{
		public const string RadioStandard = "Radio Standard";
		public const string DigitalDemodPresetTo = "Preset To";
	}

	public enum DigitalDemodRadioStandard
	{
		IEEE802_15_4,
		ZWaveR3,
	}

	public enum DigitalDemodMeasConfig
	{
		Zigbee2450MHz,
		Zigbee868MHz,
		Zigbee915MHz,
		ZWaveR3_100K,
		ZWaveR3_40K,
		ZWaveR3_9_6K,
	}

	public class MeasParamsConfig
	{
		public bool IsUserDefinedFilterAvailable { get; set; }
		public bool IsMeasFiltersAvailable { get; set; }
		public bool IsSyncSearchAvailable { get; set; }
		public bool IsArbitrarySamplingAvailable { get; set; }
		public bool IsClientCodeWordAvailable { get; set; }
		public bool IsOffsetEvmLimitAvailable { get; set; }
		public bool IsFreqErrorLimitUnitAvailable { get; set; }
		public bool IsFreqErrorLimitInHzAvailable { get; set; }
		public bool IsFreqErrorLimitInPpmAvailable { get; set; }
		public bool IsClockErrorLimitUnitAvailable { get; set; }
		public bool IsClockErrorLimitInHzAvailable { get; set; }
		public bool IsClockErrorLimitInPpmAvailable { get; set; }
		public bool IsFreqDeviationOffsetLimitAvailable { get; set; }
		public bool IsLimitLineAvailable { get; set; }
		public bool IsDecodeAvailable { get; set; }
	}
}
