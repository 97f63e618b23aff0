// Plain stand-in for the host program's application framework: the mode base class, state
// factories, parameter sharing and the SCPI tree. The host's own parameters, engine and UI are
// not rebuilt.
using System;
using System.Collections;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.NativeMemory.Arrays;
using Keysight.SA.Data;
using Agilent.SA.InstInterfaces;

namespace Keysight.Ccl.Api.UI.Scpi
{
	/// <summary>
	/// The SCPI commands of a mode.
	/// </summary>
	public class ScpiTree
	{
		public ArrayList Commands { get; } = new ArrayList();
	}
}

namespace Agilent.SA.Application
{
	public interface IApplicationInfo
	{
	}

	public interface IIQCaptureApplication
	{
		SingleArray CaptureBuffer { get; set; }
		Hashtable IQDataTable { get; set; }
		void DoCurrentMeasToCaptureBuffer();
		void UpdateStatusForCaptureBuffer();
	}

	/// <summary>
	/// The base of a measurement mode, as the host loads and drives it.
	/// </summary>
	public abstract class ApplicationBase : IDisposable
	{
		private readonly ArrayList _measurements = new ArrayList();
		private readonly ArrayList _availableMeasurements = new ArrayList();

		protected object _scpiExtender = new object();
		protected Hashtable _sharingTable = new Hashtable();

		public event EventHandler MeasurementSwappedEvent;

		public string ApplicationName { get; protected set; }
		public int HelpContext { get; protected set; }
		public DataDictionary DataDictionary { get; } = new DataDictionary();
		protected object EventsManager { get; } = new object();
		public IMeasurement CurrentMeasurement { get; private set; }

		/// <summary>
		/// The measurements the host offers, in the order they were added.
		/// </summary>
		public ArrayList AvailableMeasurements
		{
			get { return ArrayList.ReadOnly(_availableMeasurements); }
		}

		public virtual void Initialize(IApplicationInfo appInfo, string measName)
		{
		}

		protected void AddMeasurement(IMeasurement meas)
		{
			_measurements.Add(meas);
			_availableMeasurements.Add(meas);
		}

		/// <summary>
		/// Any added measurement with this name, offered or not; null when none.
		/// </summary>
		public IMeasurement GetMeasurement(string name)
		{
			foreach (IMeasurement meas in _measurements)
			{
				if (meas.Name == name)
					return meas;
			}
			return null;
		}

		protected void EnableMeasurements(ArrayList measurements)
		{
			foreach (IMeasurement meas in measurements)
			{
				if (!_availableMeasurements.Contains(meas))
					_availableMeasurements.Add(meas);
			}
		}

		protected void RemoveMeasurement(IMeasurement meas)
		{
			_availableMeasurements.Remove(meas);
			if (CurrentMeasurement == meas)
				CurrentMeasurement = null;
		}

		protected void SetDefaultOrSelectedMeasurement(IMeasurement defaultMeas, string measName)
		{
			CurrentMeasurement = GetMeasurement(measName) ?? defaultMeas;
		}

		/// <summary>
		/// The host selects an offered measurement; false when it is not offered.
		/// </summary>
		public bool SelectMeasurement(string measName)
		{
			IMeasurement meas = GetMeasurement(measName);
			if (meas == null || !_availableMeasurements.Contains(meas))
				return false;
			CurrentMeasurement = meas;
			if (MeasurementSwappedEvent != null)
				MeasurementSwappedEvent(this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// The host builds the mode's SCPI tree.
		/// </summary>
		public ScpiTree BuildScpiTree()
		{
			ScpiTree tree = new ScpiTree();
			AddScpi(tree);
			return tree;
		}

		/// <summary>
		/// The host's own base commands are not rebuilt: the stand-in adds none.
		/// </summary>
		protected virtual void AddScpi(ScpiTree theTree)
		{
		}

		protected void AddInitPauResCommands(ScpiTree theTree)
		{
			theTree.Commands.Add(":INITiate[:IMMediate]");
			theTree.Commands.Add(":INITiate:PAUSe");
			theTree.Commands.Add(":INITiate:RESume");
		}

		/// <summary>
		/// The host's preset of its own states is not rebuilt.
		/// </summary>
		public virtual void Preset(bool ieee)
		{
		}

		/// <summary>
		/// The host starts the mode.
		/// </summary>
		public void Start()
		{
			DoStart();
		}

		protected virtual void DoStart()
		{
		}

		/// <summary>
		/// Coupling is the host engine's and is not rebuilt.
		/// </summary>
		protected void CoupleParameters()
		{
		}

		public virtual void ReleaseResources()
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	/// <summary>
	/// Creates a group of states in a data dictionary.
	/// </summary>
	public interface IStateFactory
	{
		void CreateStates();
	}

	/// <summary>
	/// Creates the states of the factories added to it.
	/// </summary>
	public class StateFactoryManager : IDisposable
	{
		public StateFactoryManager(DataDictionary dataDictionary, object scpiExtender)
		{
		}

		public void Add(IStateFactory factory, bool createStates)
		{
			if (createStates)
				factory.CreateStates();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// The host's mode trigger states are not rebuilt: it creates none.
	/// </summary>
	public class ModeTriggerParamFactory : IStateFactory
	{
		public ModeTriggerParamFactory(DataDictionary dataDictionary, object scpiExtender)
		{
		}

		public void CreateStates()
		{
		}
	}

	/// <summary>
	/// The host's noise floor reduction events are not rebuilt.
	/// </summary>
	public class NoiseReducParamEvents
	{
		public NoiseReducParamEvents(DataDictionary dataDictionary, object eventsManager)
		{
		}
	}

	public class CommonPreselectorCenter
	{
	}

	/// <summary>
	/// How a state is shared with the other modes: its SCPI command.
	/// </summary>
	public class SharingInfo
	{
		public SharingInfo(string scpi, object converter, bool shareValue, bool shareState)
		{
			Scpi = scpi;
		}

		public SharingInfo(string scpi, bool shareValue, bool shareState)
		{
			Scpi = scpi;
		}

		public string Scpi { get; private set; }
	}

	/// <summary>
	/// Records each mode's table of shared states.
	/// </summary>
	public static class StateSharing
	{
		private static readonly Hashtable _tables = new Hashtable();

		public static void Configure(ApplicationBase application, Hashtable sharingTable)
		{
			_tables[application] = sharingTable;
		}

		public static Hashtable GetSharingTable(ApplicationBase application)
		{
			return (Hashtable)_tables[application];
		}
	}

	public static class BackplaneTriggerParamSharing
	{
		public static void AddSharingInfo(Hashtable sharingTable)
		{
			sharingTable.Add("Backplane Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:BPLane:DELay", null, true, true));
		}
	}

	public static class GateParamFactory
	{
		public static void AddStateSharing(Hashtable sharingTable, bool shareGateSource)
		{
			sharingTable.Add("Gate State", new SharingInfo("[:SENSe]:SWEep:EGATe[:STATe]", null, true, true));
			if (shareGateSource)
				sharingTable.Add("Gate Source", new SharingInfo("[:SENSe]:SWEep:EGATe:SOURce", null, true, true));
		}
	}
}
