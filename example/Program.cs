// A short console host: it loads the ZigBee mode and drives it as the analyzer's host program
// would, printing what the host would show after each step.
using System;
using System.Collections;
using Keysight.SA.Data;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.DDemod;
using Agilent.SA.ZigBee;

namespace Example
{
	/// <summary>
	/// An empty host description: IApplicationInfo declares no members, so this is all Initialize
	/// gets from the caller here.
	/// </summary>
	internal class HostInfo : IApplicationInfo
	{
	}

	internal static class Program
	{
		private static void Main(string[] args)
		{
			ZigBeeApplication app = new ZigBeeApplication();
			// The first command-line argument names the measurement to select at load, and "EVM"
			// is used when none is given.
			app.Initialize(new HostInfo(), args.Length > 0 ? args[0] : "EVM");
			Show("Load", app);
			Console.WriteLine("SCPI commands: " + string.Join(", ", app.BuildScpiTree().Commands.ToArray()));
			// Needs a sharing table registered for app through StateSharing.Configure during
			// Initialize, because GetSharingTable gives null otherwise.
			Console.WriteLine("shared states: " + StateSharing.GetSharingTable(app).Count);

			app.Preset(false);
			Show("Preset", app);

			app.Start();
			Console.WriteLine("== Start");
			Console.WriteLine("external gain select: " + ((IEnumParameter)app.DataDictionary["Ext Gain Value Select"]).Value);

			((ImmediateAction)app.DataDictionary["Current Meas To Capture Buffer"]).Press();
			// Press ran the action's CallbackDelegate, or did nothing if no callback was attached.
			Console.WriteLine("== Capture action");
			Console.WriteLine("capture buffer valid: " + ((IBooleanParameter)app.DataDictionary["Is Capture Buffer Valid"]).Value);

			app.ReleaseResources();
			app.Dispose();
			Console.WriteLine("== Release and dispose");
			// The tests expect ReleaseResources to leave no buffer, so "none" is the expected
			// output here.
			Console.WriteLine("capture buffer: " + (app.CaptureBuffer == null ? "none" : app.CaptureBuffer.Length + " samples"));
		}

		private static void Show(string step, ZigBeeApplication app)
		{
			Console.WriteLine("== " + step);
			Hashtable platform = (Hashtable)app.DataDictionary["PlatformDatabase"];
			// A key missing from the Hashtable reads as null, which the concatenation prints as an
			// empty string.
			Console.WriteLine("ZigBee licensed: " + platform["IsZigBeeBaseStdEnabled"] + ", Z-Wave licensed: " + platform["IsZWaveBaseStdEnabled"]);
			ArrayList names = new ArrayList();
			foreach (IMeasurement meas in app.AvailableMeasurements)
				names.Add(meas.Name);
			// The tests expect CurrentMeasurement to be null when every licence is refused.
			Console.WriteLine("measurements available: [" + string.Join(", ", names.ToArray()) + "], current: " + (app.CurrentMeasurement == null ? "none" : app.CurrentMeasurement.Name));
			ShowMembers(app, Names.RadioStandard, typeof(DigitalDemodRadioStandard));
			ShowMembers(app, Names.DigitalDemodPresetTo, typeof(DigitalDemodMeasConfig));
			IEnumParameter dataSource = (IEnumParameter)app.DataDictionary["Data Source"];
			Console.WriteLine("data source: " + dataSource.Value + (dataSource.Enabled ? ", enabled" : ", disabled"));
		}

		/// <summary>
		/// GetEnumMemberInfo creates an enabled info for any member never set, so such members
		/// print "on". With both licences refused, the tests expect every member "off".
		/// </summary>
		private static void ShowMembers(ZigBeeApplication app, string name, Type members)
		{
			IEnumParameter parameter = (IEnumParameter)app.DataDictionary[name];
			ArrayList states = new ArrayList();
			foreach (object member in Enum.GetValues(members))
				states.Add(member + (parameter.GetEnumMemberInfo(member).Enabled ? " on" : " off"));
			Console.WriteLine(name + " (default " + parameter.DefaultValue + "): " + string.Join(", ", states.ToArray()));
		}
	}
}
