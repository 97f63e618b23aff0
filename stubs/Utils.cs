// Plain stand-in for the host's utilities and shared types: the hardware's capabilities, the
// shared SCPI strings, the assembly settings and the mechanical attenuator providers.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Keysight.SA.Data;

namespace Agilent.SA.Types
{
	public enum ExtGain
	{
		ExtPreamp,
		ExtMs,
		ExtBts,
	}

	public enum MicrowavePathEnum
	{
		Standard,
		Auto,
	}

	public enum DataSourceSoapp
	{
		Measured,
		CaptureBuffer,
	}

	public enum OptimizeAtten
	{
		Off,
		Elec,
		Combined,
	}
}

namespace Agilent.SA.Utils
{
	/// <summary>
	/// What the instrument's hardware has; this stand-in's instrument has all of it.
	/// </summary>
	public static class IoUtils
	{
		public static bool AttenIsAvailable = true;
		public static bool InternalPreampAvailable = true;
		public static bool PreselScpiAvailable = true;
		public static bool RFInputPowerRangingAvailable = true;
	}

	public static class ScpiStrings
	{
		public const string TrigSeqExtLev = ":TRIGger[:SEQuence]:EXTernal:LEVel";
		public const string TrigSeqExtSlop = ":TRIGger[:SEQuence]:EXTernal:SLOPe";
		public const string TrigSeqExtDel = ":TRIGger[:SEQuence]:EXTernal:DELay";
		public const string TrigSeqExtDelStat = ":TRIGger[:SEQuence]:EXTernal:DELay:STATe";
		public const string TrigSeqExtDelComp = ":TRIGger[:SEQuence]:EXTernal:DELay:COMPensation";
		public const string TrigSeqHoldType = ":TRIGger[:SEQuence]:HOLDoff:TYPE";
		public const string SensPowRfAtt = "[:SENSe]:POWer[:RF]:ATTenuation";
		public const string SensPowRfAttAuto = "[:SENSe]:POWer[:RF]:ATTenuation:AUTO";
		public const string SensPowRfAttStep = "[:SENSe]:POWer[:RF]:ATTenuation:STEP[:INCRement]";
		public const string SensPowRfEatt = "[:SENSe]:POWer[:RF]:EATTenuation";
		public const string SensPowRfEattStat = "[:SENSe]:POWer[:RF]:EATTenuation:STATe";
		public const string SensPowRfRangOptAtt = "[:SENSe]:POWer[:RF]:RANGe:OPTimize:ATTenuation";
		public const string SensPowRfRangAuto = "[:SENSe]:POWer[:RF]:RANGe:AUTO";
		public const string SensPowRfGainStat = "[:SENSe]:POWer[:RF]:GAIN[:STATe]";
		public const string SensPowRfGainBand = "[:SENSe]:POWer[:RF]:GAIN:BAND";
		public const string SensPowRfPadj = "[:SENSe]:POWer[:RF]:PADJust";
		public const string SensPowRfRange = "[:SENSe]:POWer[:RF]:RANGe";
		public const string SensPowRfRangeMixOffset = "[:SENSe]:POWer[:RF]:RANGe:MIXer:OFFSet";
		public const string ServPowFeGain = ":SERVice:POWer:FEGain";
		public const string ServPowFeGainMode = ":SERVice:POWer:FEGain:MODE";
	}

	/// <summary>
	/// The AssemblyMetadata settings of the assembly that creates it.
	/// </summary>
	public class AssemblySettings
	{
		private readonly Assembly _assembly;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblySettings()
		{
			_assembly = Assembly.GetCallingAssembly();
		}

		public string this[string key]
		{
			get
			{
				foreach (AssemblyMetadataAttribute metadata in _assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
				{
					if (metadata.Key == key)
						return metadata.Value;
				}
				return null;
			}
		}
	}

	public static class DDUtil
	{
		/// <summary>
		/// The state with this name; throws when there is none.
		/// </summary>
		public static object NullCheck(DataDictionary dataDictionary, string name)
		{
			object item = dataDictionary[name];
			if (item == null)
				throw new InvalidOperationException("Missing data object: " + name);
			return item;
		}
	}

	public static class GlobalStateUtility
	{
		public static void InitGlobalCenterFrequencySupportedState(DataDictionary dataDictionary)
		{
			dataDictionary["Global Center Frequency Supported"] = true;
		}
	}
}

namespace Xsa.Measurement.Core
{
	/// <summary>
	/// The step, knob and entry quantization of the mechanical attenuator, which follow its step
	/// size state.
	/// </summary>
	public class MechAttenStepProvider
	{
		public MechAttenStepProvider(IRelativeAmplitudeParameter stepSize)
		{
			StepSize = stepSize;
		}

		public IRelativeAmplitudeParameter StepSize { get; private set; }
	}

	public class MechAttenRpgProvider : MechAttenStepProvider
	{
		public MechAttenRpgProvider(IRelativeAmplitudeParameter stepSize) : base(stepSize)
		{
		}
	}

	public class MechAttenQuantizationProvider : MechAttenStepProvider
	{
		public MechAttenQuantizationProvider(IRelativeAmplitudeParameter stepSize) : base(stepSize)
		{
		}
	}
}
