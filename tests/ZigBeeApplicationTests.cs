using System;
using System.Collections;
using Xunit;
using Keysight.SA.Data;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Measurements.DDemod;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SA.ZigBee;

// IoUtils and the licence service are the host's shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZigBee.Tests
{
	public class ZigBeeApplicationTests
	{
		private static ZigBeeApplication Load(string measName)
		{
			ZigBeeApplication app = new ZigBeeApplication();
			app.Initialize(null, measName);
			return app;
		}

		private static IEnumParameter EnumState(ZigBeeApplication app, string name)
		{
			return (IEnumParameter)app.DataDictionary[name];
		}

		/// <summary>
		/// True only when every member of both enums is off. A member the mode never set reads as
		/// enabled, since GetEnumMemberInfo creates it enabled.
		/// </summary>
		private static bool StandardsDisabled(ZigBeeApplication app)
		{
			IEnumParameter radioStd = EnumState(app, Names.RadioStandard);
			IEnumParameter presetTo = EnumState(app, Names.DigitalDemodPresetTo);
			foreach (DigitalDemodRadioStandard std in Enum.GetValues(typeof(DigitalDemodRadioStandard)))
				if (radioStd.GetEnumMemberInfo(std).Enabled)
					return false;
			foreach (DigitalDemodMeasConfig config in Enum.GetValues(typeof(DigitalDemodMeasConfig)))
				if (presetTo.GetEnumMemberInfo(config).Enabled)
					return false;
			return true;
		}

		/// <summary>
		/// "EVM" and "Unknown" leave Data Source enabled and "ACP" disables it; the value stays
		/// Measured in every case.
		/// </summary>
		[Theory]
		[InlineData("EVM", true)]
		[InlineData("ACP", false)]
		[InlineData("Unknown", true)]
		public void LoadSelectsMeasurementAndSetsDataSource(string measName, bool dataSourceEnabled)
		{
			ZigBeeApplication app = Load(measName);

			IEnumParameter dataSource = EnumState(app, "Data Source");
			Assert.Equal(dataSourceEnabled, dataSource.Enabled);
			Assert.Equal(DataSourceSoapp.Measured, dataSource.Value);
			// GetMeasurement searches every added measurement, offered or not, so all five are
			// found even though none is offered.
			foreach (string name in new[] { "EVM", "ACP", "CCDF", "Channel Power", "SEM" })
				Assert.Equal("SRCOMMS.1.0.0", ((MeasurementBase)app.GetMeasurement(name)).MacRelation);
			Assert.Empty(app.AvailableMeasurements);
		}

		[Fact]
		public void RefusedLicenceDisablesStandardsAndMeasurements()
		{
			ZigBeeApplication app = Load("EVM");

			// The licence flags are expected in the mode's own PlatformDatabase, while the
			// system's table stays empty.
			Hashtable platform = (Hashtable)app.DataDictionary["PlatformDatabase"];
			Assert.False((bool)platform["IsZigBeeBaseStdEnabled"]);
			Assert.False((bool)platform["IsZWaveBaseStdEnabled"]);
			ISystemDataService systemData = InstrumentServiceProvider.GetService<ISystemDataService>();
			Assert.Empty(systemData.DataDictionary.SafeGet<Hashtable>("PlatformDatabase"));
			Assert.True(StandardsDisabled(app));
			// The default stays IEEE802_15_4 even though that member is disabled.
			Assert.Equal(DigitalDemodRadioStandard.IEEE802_15_4, EnumState(app, Names.RadioStandard).DefaultValue);
			Assert.Null(app.CurrentMeasurement);
			// SelectMeasurement gives false because the measurement is not offered.
			Assert.False(app.SelectMeasurement("EVM"));
		}

		[Fact]
		public void PresetAndLicenceChangeApplyTheLicenceAgain()
		{
			ZigBeeApplication app = Load("EVM");
			RefusingLicenseHandler handler = (RefusingLicenseHandler)LicenseHandlerHelper.GetLicenseHandler();
			// Turns ZWaveR3 on by hand, so each later check shows whether the licence was applied
			// again.
			Action enableStandard = () => EnumState(app, Names.RadioStandard).GetEnumMemberInfo(DigitalDemodRadioStandard.ZWaveR3).Enabled = true;

			enableStandard();
			app.Preset(false);
			Assert.True(StandardsDisabled(app));

			enableStandard();
			// Reaches the mode only if it subscribed under "ZigBee". A plain EventArgs is expected
			// to leave the manual change in place, while LogicalLicenseChangedEventArgs turns it
			// off again.
			handler.RaiseLicenseChanged("ZigBee", EventArgs.Empty);
			Assert.False(StandardsDisabled(app));
			handler.RaiseLicenseChanged("ZigBee", new LogicalLicenseChangedEventArgs());
			Assert.True(StandardsDisabled(app));
		}

		[Fact]
		public void StateFactoryEnablesTheLicensedStandard()
		{
			DataDictionary dataDictionary = new DataDictionary();
			// The factory is built directly with ZigBee refused and Z-Wave granted, without
			// loading a mode.
			new ZigBeeModeStateFactory(dataDictionary, false, true, true).CreateStates();

			IEnumParameter radioStd = dataDictionary.SafeGet<IEnumParameter>(Names.RadioStandard);
			IEnumParameter presetTo = dataDictionary.SafeGet<IEnumParameter>(Names.DigitalDemodPresetTo);
			Assert.False(radioStd.GetEnumMemberInfo(DigitalDemodRadioStandard.IEEE802_15_4).Enabled);
			Assert.True(radioStd.GetEnumMemberInfo(DigitalDemodRadioStandard.ZWaveR3).Enabled);
			Assert.False(presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee868MHz).Enabled);
			Assert.True(presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_40K).Enabled);
		}

		[Fact]
		public void SharingFollowsTheHardware()
		{
			Hashtable table = StateSharing.GetSharingTable(Load("EVM"));
			Assert.Equal("[:SENSe]:FREQuency:CENTer", ((SharingInfo)table["Center Frequency"]).Scpi);
			Assert.Equal(ScpiStrings.SensPowRfRangOptAtt, ((SharingInfo)table["Pre-Adjust Atten"]).Scpi);
			// A state can be shared with an empty SCPI string.
			Assert.Equal(string.Empty, ((SharingInfo)table["IsBandZero"]).Scpi);
			Assert.Equal(ScpiStrings.SensPowRfAtt, ((SharingInfo)table["Mechanical Atten"]).Scpi);

			// The restore runs in finally, so later tests see the attenuator available even when
			// an assertion fails.
			IoUtils.AttenIsAvailable = false;
			try
			{
				table = StateSharing.GetSharingTable(Load("EVM"));
				Assert.Equal(string.Empty, ((SharingInfo)table["Mechanical Atten"]).Scpi);
			}
			finally
			{
				IoUtils.AttenIsAvailable = true;
			}
		}

		[Fact]
		public void StartForcesExternalPreampAndAutoPath()
		{
			ZigBeeApplication app = Load("EVM");
			string[] gains = { "ExtGainPreampDb", "ExtGainMsDb", "ExtGainBtsDb", "ExtGainMsLossDb", "ExtGainBtsLossDb" };
			// The preamp gain starts disabled and the others enabled, so Start must invert all
			// five.
			foreach (string gain in gains)
				app.DataDictionary[gain] = new RelativeAmplitudeParameter { Enabled = gain != "ExtGainPreampDb" };
			app.DataDictionary["ExtGainEnum"] = new EnumParameter(ExtGain.ExtBts);
			app.DataDictionary["Microwave Path Control"] = new EnumParameter(MicrowavePathEnum.Standard);
			EnumState(app, "Ext Gain Value Select").Value = ExtGain.ExtMs;

			app.Start();

			foreach (string gain in gains)
				Assert.Equal(gain == "ExtGainPreampDb", ((IRelativeAmplitudeParameter)app.DataDictionary[gain]).Enabled);
			Assert.Equal(ExtGain.ExtPreamp, EnumState(app, "ExtGainEnum").Value);
			Assert.Equal(MicrowavePathEnum.Auto, EnumState(app, "Microwave Path Control").Value);
			Assert.Equal(ExtGain.ExtPreamp, EnumState(app, "Ext Gain Value Select").Value);

			// A mode without the extra gain and path states must still start, and it must still
			// force the selector to ExtPreamp.
			ZigBeeApplication bare = Load("EVM");
			EnumState(bare, "Ext Gain Value Select").Value = ExtGain.ExtMs;
			bare.Start();
			Assert.Equal(ExtGain.ExtPreamp, EnumState(bare, "Ext Gain Value Select").Value);
		}

		[Fact]
		public void CaptureBufferStoresSamplesAndIsReleased()
		{
			ZigBeeApplication app = Load("EVM");
			IBooleanParameter valid = (IBooleanParameter)app.DataDictionary["Is Capture Buffer Valid"];
			((ImmediateAction)app.DataDictionary["Current Meas To Capture Buffer"]).Press();
			// Pressing before any measurement stored data leaves no buffer.
			Assert.Null(app.CaptureBuffer);

			ZigBeeDDemod evm = new ZigBeeDDemod("EVM", app, new MeasConfig(), new MeasParamsConfig());
			evm.RawIQData = new float[] { 0.5f, -0.25f };
			evm.StoreRawdataToCaptureBuffer();
			// StoreRawdataToCaptureBuffer only replaces the buffer, so the valid flag changes only
			// when this is called.
			app.UpdateStatusForCaptureBuffer();
			Assert.True(valid.Value);
			Assert.Equal(-0.25f, app.CaptureBuffer[1]);

			// Null raw data stores an empty array, which the tests expect to count as invalid.
			evm.RawIQData = null;
			evm.StoreRawdataToCaptureBuffer();
			app.UpdateStatusForCaptureBuffer();
			Assert.False(valid.Value);

			app.ReleaseResources();
			Assert.Null(app.CaptureBuffer);
		}

		[Fact]
		public void ScpiTreeHoldsInitPauseResume()
		{
			// The base AddScpi adds nothing, so these three commands must come from the mode's own
			// override.
			ArrayList commands = Load("EVM").BuildScpiTree().Commands;
			Assert.True(commands.Contains(":INITiate[:IMMediate]"));
			Assert.True(commands.Contains(":INITiate:PAUSe"));
			Assert.True(commands.Contains(":INITiate:RESume"));
		}
	}
}
