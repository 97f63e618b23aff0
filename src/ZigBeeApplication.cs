/*
 * Sets up the ZigBee mode application and its five measurements: digital demodulation, ACPR, CCDF,
 * channel power and SEM. It gates them by the ZigBee and Z-Wave license flags, and it implements
 * an IQ capture buffer. Initialize reads platform information into a private clone of the platform
 * table, builds the state factories, measurements and parameter-sharing table, and then applies
 * license gating. The cloned table `_platformDatabase` is shared state: GetLicenseState rewrites
 * its two flags, and Initialize, SetMeasurementLicense and SetRadioStdState read them.
 * License-change events and Preset rerun the gating. ReleaseResources and Dispose both free the
 * capture buffer.
 */
using System;
using System.Collections;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;
using Keysight.NativeMemory.Arrays;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Measurements.Acpr;
using Agilent.SA.Measurements.ChannelPower;
using Agilent.SA.Measurements.Ccdf;
using Agilent.SA.Measurements.DDemod;
using Agilent.SA.Measurements.Sem;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Xsa.Measurement.Core;

namespace Agilent.SA.ZigBee
{
	public partial class ZigBeeApplication : ApplicationBase, IIQCaptureApplication
	{
#region Member fields

		/// <summary>
		/// Each measurement field is assigned by its matching Add method during Initialize.
		/// SetMeasurementLicense dereferences all five, so they must exist before it first runs.
		/// </summary>
		private ZigBeeDDemod _dDemodMeasurement;
		private ZigBeeAcprMeasurement _acprMeasurement;
		private ZigBeeCcdfMeasurement _ccdfMeasurement;
		private ZigBeeChpMeasurement _chpMeasurement;
		private ZigBeeSemMeasurement _semMeasurement;

		/// <summary>
		/// A shallow clone of the system platform table, also published into this application's
		/// DataDictionary. Its "IsZigBeeBaseStdEnabled" and "IsZWaveBaseStdEnabled" entries are
		/// rewritten on every license check.
		/// </summary>
		private Hashtable _platformDatabase;
		/// <summary>
		/// Forced to ExtPreamp on every DoStart; it is used there without a null check.
		/// </summary>
		private IEnumParameter _extGainValueSelect;

		/// <summary>
		/// Created inside the state factory block of Initialize, after both mode factories have
		/// been added.
		/// </summary>
		private NoiseReducParamEvents _noiseReducParamEvents;
		private IEnumParameter _optAttenMinClip;

		// common preselector center
		private ImmediateAction _preselectorCenter;
		private CommonPreselectorCenter _commonPreselCenter;
		private IRelativeAmplitudeParameter _peakToMeanRatio;

	    /// <summary>
	    /// Enabled only while the current measurement supports IQ capture; otherwise
	    /// MeasurementSwitched forces it to Measured.
	    /// </summary>
	    private IEnumParameter _dataSource;
	    /// <summary>
	    /// Its callback is bound to DoCurrentMeasToCaptureBuffer in InitializeDataObjectByMode.
	    /// </summary>
	    private ImmediateAction _currentMeasToCaptureBuffer;
	    /// <summary>
	    /// Kept true only while CaptureBuffer is non-null and holds at least one element, as
	    /// computed by UpdateStatusForCaptureBuffer.
	    /// </summary>
	    private IBooleanParameter _isCaptureBufferValid;
#endregion

#region Constructor + Initialize

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ZigBeeApplication() : base()
		{
            ApplicationName = "ZigBee";
			HelpContext = 3529;
            // Runs in the constructor, so these data objects exist before Initialize builds
            // factories and sharing on top of them.
            InitializeDataObjects();
        }

	    /// <summary>
		/// Postload initialization.
		/// </summary>
		/// <param name="appInfo"></param>
		/// <param name="measName"></param>
		public override void Initialize(IApplicationInfo appInfo, string measName)
		{
            // The base initialization runs first, so DataDictionary and the SCPI extender are
            // ready for the factory manager below.
            base.Initialize(appInfo, measName);

            AssemblySettings setting = new AssemblySettings();
			// This version string becomes the "SRCOMMS." prefixed identifier handed to every
			// measurement's ConstructRelationWithMac.
			string applicationVersion = setting["ApplicationVersion"];

			// check platform licensing
			GetPlatformInformation();

			// Factory Manager
			using (StateFactoryManager stateMgr = new StateFactoryManager(DataDictionary, _scpiExtender))
			{
				// mode trigger
				stateMgr.Add(new ModeTriggerParamFactory(DataDictionary, _scpiExtender), true);

				// The flag stays false if the table is null or the key is absent. The key is
				// absent when GetLicenseState found no license info.
				bool isZBaseEnabled = false;
				if (_platformDatabase != null && _platformDatabase.ContainsKey("IsZigBeeBaseStdEnabled"))
				{
					isZBaseEnabled = (bool)_platformDatabase["IsZigBeeBaseStdEnabled"];
				}

				bool isZWaveEnabled = false;
				if (_platformDatabase != null && _platformDatabase.ContainsKey("IsZWaveBaseStdEnabled"))
				{
					isZWaveEnabled = (bool)_platformDatabase["IsZWaveBaseStdEnabled"];
				}

				// The mode state factory receives both license flags as they stood at startup.
				// Later changes are applied through SetRadioStdState instead.
				stateMgr.Add(new ZigBeeModeStateFactory(DataDictionary, isZBaseEnabled, isZWaveEnabled, true), true);
				          
				// noise floor reduction
				_noiseReducParamEvents = new NoiseReducParamEvents(DataDictionary, EventsManager);
                
            }

            string appVer = "SRCOMMS." + applicationVersion;
            
			// All five measurements are created before SetDefaultOrSelectedMeasurement and
			// SetMeasurementLicense, both of which use the fields.
			AddDigitalDemod(appVer);
			AddAcpr(appVer);
			AddCcdf(appVer);
			AddChannelPower(appVer);
			AddSem(appVer);

			// set the default measurement for the first time
			SetDefaultOrSelectedMeasurement(_dDemodMeasurement, measName);

			// Parameter Sharing
            ParameterSharing();
			// This binds the capture callback and the mechanical attenuator providers. It needs
			// the data objects created in the constructor.
			InitializeDataObjectByMode();
            // Do the first one by calling MeasurementSwitched
            // since in this module, non-switched mode has to
            // do some sharing so the following line is essential
            MeasurementSwappedEvent += new EventHandler(MeasurementSwitched);
            MeasurementSwitched(this, EventArgs.Empty);

            IBooleanParameter electricalAttenState = DataDictionary.SafeGet<IBooleanParameter>("Electrical Atten State");

            // Reentrant calls are allowed on this parameter before its default and value are set
            // below.
            electricalAttenState.AllowReentrantCalls = true;

            electricalAttenState.DefaultValue = true;
            // Setting both default and value makes electrical attenuation on at startup and after
            // a reset to default.
            electricalAttenState.Value = true;

            // Pre-Adjust Atten gets the same reentrant-call allowance, reached through its
            // IDataObject view.
            IEnumParameter optSelAtten = DataDictionary.SafeGet<IEnumParameter>("Pre-Adjust Atten");

            ((IDataObject)optSelAtten).AllowReentrantCalls = true;

            GlobalStateUtility.InitGlobalCenterFrequencySupportedState(DataDictionary);
            // License gating runs last, once measurements, sharing and parameters all exist. It
            // can remove every measurement if neither standard is licensed.
            SetMeasurementLicense();
        }

	    private void AddDigitalDemod(string appVer)
	    {
	        // Feature switches for the shared digital demodulation measurement. Codeword, offset
	        // EVM, ppm-based frequency and clock error limits, deviation offset limit and decode
	        // are turned on; filters, sync search, arbitrary sampling, Hz limits and limit lines
	        // are turned off.
	        var paramsConfig = new MeasParamsConfig
	        {
                IsUserDefinedFilterAvailable = false,
                IsMeasFiltersAvailable = false,
                IsSyncSearchAvailable = false,
                IsArbitrarySamplingAvailable = false,
                IsClientCodeWordAvailable = true,
                IsOffsetEvmLimitAvailable = true,
	            IsFreqErrorLimitUnitAvailable = false,
                IsFreqErrorLimitInHzAvailable = false,
                IsFreqErrorLimitInPpmAvailable = true,
	            IsClockErrorLimitUnitAvailable = false,
                IsClockErrorLimitInHzAvailable = false,
                IsClockErrorLimitInPpmAvailable = true,
                IsFreqDeviationOffsetLimitAvailable = true,
                IsLimitLineAvailable = false,
                IsDecodeAvailable = true,
	        };
	        // This measurement uses the IQ configuration, so baseband IQ input is supported.
	        _dDemodMeasurement = new ZigBeeDDemod("EVM", this, CreateIqMeasConfig(), paramsConfig);
	        _dDemodMeasurement.ConstructRelationWithMac(appVer);
	        AddMeasurement(_dDemodMeasurement);
        }

		private void AddAcpr(string appVer)
		{
			MeasConfig config = CreateMeasConfig();
			// ACPR uses the plain RF configuration without baseband IQ. The integer argument is
			// passed through as given.
			_acprMeasurement = new ZigBeeAcprMeasurement(this, config, MeasMode.Zigbee, 12);
			_acprMeasurement.ConstructRelationWithMac(appVer);
			AddMeasurement(_acprMeasurement);

		}
		
		private void AddCcdf(string appVer)
		{
			MeasConfig config = CreateIqMeasConfig();
		    // CCDF alone also enables the auxiliary wideband path on top of the IQ configuration.
		    config.SupportAuxWB = true;
			_ccdfMeasurement = new ZigBeeCcdfMeasurement(this, config, MeasMode.Zigbee);
	        _ccdfMeasurement.ConstructRelationWithMac(appVer);
			AddMeasurement(_ccdfMeasurement);

		}

		private void AddSem(string appVer)
		{
			MeasConfig config = CreateMeasConfig();
			// SEM uses the plain RF configuration. The integer argument is passed through as
			// given.
			_semMeasurement = new ZigBeeSemMeasurement(this, config, MeasMode.Zigbee, 6);
			_semMeasurement.ConstructRelationWithMac(appVer);
			AddMeasurement(_semMeasurement);

		}

		private void AddChannelPower(string appVer)
		{
			MeasConfig config = CreateMeasConfig();
			_chpMeasurement = new ZigBeeChpMeasurement(this, config, MeasMode.Zigbee);
			_chpMeasurement.ConstructRelationWithMac(appVer);
			AddMeasurement(_chpMeasurement);

		}

		/// <summary>
		/// Base configuration for all five measurements: the 75 ohm RF2 input and amplitude
		/// correction are both switched off.
		/// </summary>
		private MeasConfig CreateMeasConfig()
		{
			MeasConfig config = new MeasConfig();
			config.Support_RF2_Input_75ohm = false;
			config.SupportAmpcor = false;
			return config;
		}

		private MeasConfig CreateIqMeasConfig()
		{
			// Built on CreateMeasConfig, so IQ-capable configurations keep those two features off
			// and add baseband IQ only.
			MeasConfig config = CreateMeasConfig();
			config.SupportBBIQ = true;
			return config;
		}
		#endregion

		#region Event handler

		private void GetPlatformInformation()
		{
			ISystemDataService systemData = InstrumentServiceProvider.GetService<ISystemDataService>();

			// get all platform information
			Hashtable platformDatabase = systemData.DataDictionary.SafeGet<Hashtable>("PlatformDatabase");
			// The clone lets the license flags written below change this copy rather than the
			// system table. Hashtable.Clone copies only the top level.
			_platformDatabase = (Hashtable)platformDatabase.Clone();

			// real time license state check
			ILogicalLicenseHandler handler = LicenseHandlerHelper.GetLicenseHandler();
			// The flags are filled in before subscribing, so Initialize reads current values even
			// if no license event ever arrives.
			GetLicenseState(handler);
			// Any later change to the "ZigBee" logical license reruns the full gating through
			// OnZigBeeLicenseStateChanged.
			handler.Subscribe("ZigBee", OnZigBeeLicenseStateChanged);

			// Publishes the clone, with its license flags, under the same key in this
			// application's own DataDictionary.
			DataDictionary["PlatformDatabase"] = _platformDatabase;
        }

		private void OnZigBeeLicenseStateChanged(object sender, EventArgs e)
		{
			LogicalLicenseChangedEventArgs arg = e as LogicalLicenseChangedEventArgs;
			// Only events carrying LogicalLicenseChangedEventArgs trigger re-gating; other event
			// argument types are ignored.
			if (arg != null)
				SetMeasurementLicense();
		}

		private void GetLicenseState(ILogicalLicenseHandler handler)
		{
			ILogicalLicenseInfo licenseInfo = handler.GetLicenseInfo("ZigBee");
			// With no license info, the flags keep their previous values, or stay absent if never
			// set.
			if (licenseInfo != null)
			{
				ILicenseState<ZigBeeType> zigbeeState = licenseInfo.Property as ILicenseState<ZigBeeType>;
				// A flag is true only if the license state is on, the property is an ILicenseState
				// of ZigBeeType, and that type is licensed. For example, if State is on but only
				// ZWaveBaseStd is licensed, this gives false and the next line gives true.
				_platformDatabase["IsZigBeeBaseStdEnabled"] = licenseInfo.State && zigbeeState != null && zigbeeState.IsLicensed(ZigBeeType.ZigBeeBaseStd);
				_platformDatabase["IsZWaveBaseStdEnabled"] = licenseInfo.State && zigbeeState != null && zigbeeState.IsLicensed(ZigBeeType.ZWaveBaseStd);
			}
		}

		private void SetMeasurementLicense()
		{
			ILogicalLicenseHandler handler = LicenseHandlerHelper.GetLicenseHandler();
			// License state is re-read on every call, so the preset and event paths see the
			// current flags.
			GetLicenseState(handler);
			bool isZBaseEnabled = false;
			bool isZWaveEnabled = false;
			if (_platformDatabase != null && _platformDatabase.ContainsKey("IsZigBeeBaseStdEnabled"))
			{
				isZBaseEnabled = (bool)_platformDatabase["IsZigBeeBaseStdEnabled"];
			}
			if (_platformDatabase != null && _platformDatabase.ContainsKey("IsZWaveBaseStdEnabled"))
			{
				isZWaveEnabled = (bool)_platformDatabase["IsZWaveBaseStdEnabled"];
			}

			// SetRadioStdState casts both flags directly, so it requires both keys to be present
			// in the table.
			SetRadioStdState();

			// Either license makes all five measurements available. Without both, every one of the
			// five is removed, and the same set is added back on a later license grant.
			if (isZBaseEnabled || isZWaveEnabled)
			{
				ArrayList enabledMeas = new ArrayList();

				IMeasurement meas = GetMeasurement(_dDemodMeasurement.Name);
				enabledMeas.Add(meas);
				meas = GetMeasurement(_chpMeasurement.Name);
				enabledMeas.Add(meas);
				meas = GetMeasurement(_acprMeasurement.Name);
				enabledMeas.Add(meas);
				meas = GetMeasurement(_ccdfMeasurement.Name);
				enabledMeas.Add(meas);
				meas = GetMeasurement(_semMeasurement.Name);
				enabledMeas.Add(meas);

				EnableMeasurements(enabledMeas);
			}
			else
			{
				IMeasurement meas = GetMeasurement(_dDemodMeasurement.Name);
				RemoveMeasurement(meas);
				meas = GetMeasurement(_chpMeasurement.Name);
				RemoveMeasurement(meas);
				meas = GetMeasurement(_acprMeasurement.Name);
				RemoveMeasurement(meas);
				meas = GetMeasurement(_ccdfMeasurement.Name);
				RemoveMeasurement(meas);
				meas = GetMeasurement(_semMeasurement.Name);
				RemoveMeasurement(meas);
			}
        }

		/// <summary>
		/// Enables or disables radio standard and preset choices per license and picks the default
		/// standard. ZigBee only gives default 802.15.4 with Z-Wave choices off. Z-Wave only gives
		/// default and value ZWaveR3 with ZigBee choices off. Both licensed gives default 802.15.4
		/// with all choices on. Neither gives default 802.15.4 with both choices off.
		/// </summary>
		private void SetRadioStdState()
		{
			IEnumParameter radioStd = DataDictionary.SafeGet<IEnumParameter>(Names.RadioStandard);
			IEnumParameter presetTo = DataDictionary.SafeGet<IEnumParameter>(Names.DigitalDemodPresetTo);

			if ((bool)_platformDatabase["IsZigBeeBaseStdEnabled"])
			{
				radioStd.GetEnumMemberInfo(DigitalDemodRadioStandard.IEEE802_15_4).Enabled = true;
				// Only the default is moved here; the current value is left as it is.
				if (((DigitalDemodRadioStandard)radioStd.DefaultValue) != DigitalDemodRadioStandard.IEEE802_15_4)
				{
					radioStd.DefaultValue = DigitalDemodRadioStandard.IEEE802_15_4;
				}

				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee2450MHz).Enabled = true;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee868MHz).Enabled = true;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee915MHz).Enabled = true;
			}
			else
			{
				// The default is moved off 802.15.4 before that member is disabled, so the default
				// never points at a disabled choice.
				if (((DigitalDemodRadioStandard)radioStd.DefaultValue) == DigitalDemodRadioStandard.IEEE802_15_4)
				{
					radioStd.DefaultValue = DigitalDemodRadioStandard.ZWaveR3;
				}

				radioStd.GetEnumMemberInfo(DigitalDemodRadioStandard.IEEE802_15_4).Enabled = false;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee2450MHz).Enabled = false;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee868MHz).Enabled = false;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee915MHz).Enabled = false;
			}

			if ((bool)_platformDatabase["IsZWaveBaseStdEnabled"])
			{
				radioStd.GetEnumMemberInfo(DigitalDemodRadioStandard.ZWaveR3).Enabled = true;

				// Only with Z-Wave alone are both the default and the current value switched to
				// ZWaveR3.
				if (!(bool)_platformDatabase["IsZigBeeBaseStdEnabled"])
				{
					radioStd.DefaultValue = DigitalDemodRadioStandard.ZWaveR3;
					radioStd.Value = DigitalDemodRadioStandard.ZWaveR3;
				}
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_100K).Enabled = true;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_40K).Enabled = true;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_9_6K).Enabled = true;
			}
			else
			{
				// Both branches set IEEE802_15_4, so with Z-Wave unlicensed the default ends as
				// 802.15.4 whatever the ZigBee flag says.
				if ((bool)_platformDatabase["IsZigBeeBaseStdEnabled"])
				{
					radioStd.DefaultValue = DigitalDemodRadioStandard.IEEE802_15_4;
				}
				else
				{
					radioStd.DefaultValue = DigitalDemodRadioStandard.IEEE802_15_4;
				}

				radioStd.GetEnumMemberInfo(DigitalDemodRadioStandard.ZWaveR3).Enabled = false;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_100K).Enabled = false;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_40K).Enabled = false;
				presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_9_6K).Enabled = false;
			}
		}

		#region Parameter sharing

		/// <summary>
		/// Prepare sharing information.
		/// </summary>
		private void ParameterSharing()
		{
			// Sharing
			_sharingTable.Add("Center Frequency", new SharingInfo("[:SENSe]:FREQuency:CENTer", null, true, true));
			// Each entry maps a DataDictionary parameter name to the SCPI command that
			// StateSharing.Configure uses to share its state with other modes.
			_sharingTable.Add("Center Frequency Step", new SharingInfo("[:SENSe]:FREQuency:CENTer:STEP[:INCRement]", null, true, true));
			_sharingTable.Add("Center Frequency Step State", new SharingInfo("[:SENSe]:FREQuency:CENTer:STEP:AUTO", null, true, true));
			_sharingTable.Add("Video Trigger Level", new SharingInfo(":TRIGger[:SEQuence]:VIDeo:LEVel", null, true, true));
			_sharingTable.Add("Video Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:VIDeo:SLOPe", null, true, true));
			_sharingTable.Add("Video Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:VIDeo:DELay", null, true, true));
			_sharingTable.Add("Video Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:VIDeo:DELay:STATe", null, true, true));
            _sharingTable.Add("Line Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:LINE:SLOPe", null, true, true));
            _sharingTable.Add("Line Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:LINE:DELay", null, true, true));
            _sharingTable.Add("Line Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:LINE:DELay:STATe", null, true, true));
			_sharingTable.Add("External Array Trigger Level", new SharingInfo(ScpiStrings.TrigSeqExtLev, null, true, true));
			_sharingTable.Add("External Array Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqExtSlop, null, true, true));
			_sharingTable.Add("External Array Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqExtDel, null, true, true));
			_sharingTable.Add("External Array Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqExtDelStat, null, true, true));
			_sharingTable.Add("External Array Trigger Zero Span Delay Comp", new SharingInfo(ScpiStrings.TrigSeqExtDelComp, null, true, true));
            
			_sharingTable.Add("RFBurst Trigger Level Abs", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:LEVel:ABSolute", null, true, true));
			_sharingTable.Add("RFBurst Trigger Level Type", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:LEVel:TYPE", null, true, true));
			_sharingTable.Add("RFBurst Trigger Level Rel", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:LEVel:RELative", null, true, true));
			_sharingTable.Add("RFBurst Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:SLOPe", null, true, true));
			_sharingTable.Add("RFBurst Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:DELay", null, true, true));
			_sharingTable.Add("RFBurst Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:DELay:STATe", null, true, true));
			_sharingTable.Add("RFBurst Trigger Freq Selectivity", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:FSELectivity[:STATe]", null, true, true));
			_sharingTable.Add("RFBurst Trigger Zero Span Delay Comp", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:DELay:COMPensation", null, true, true));

			_sharingTable.Add("Periodic Timer Period", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:PERiod", null, true, true));
			// This entry uses a different SharingInfo constructor than the rest, with only the
			// command, false and true.
			_sharingTable.Add("Periodic Timer Offset RUI", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:ADJust", false, true));
			_sharingTable.Add("Periodic Timer Offset MUI", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:OFFSet", null, true, true));
			_sharingTable.Add("Periodic Timer Reset Offset Display", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:OFFSet:DISPlay:RESet", null, true, true));
			_sharingTable.Add("Periodic Timer Sync Source", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:SYNC", null, true, true));
			_sharingTable.Add("GateFrameSyncHoldoff", new SharingInfo("TRIGger[:SEQuence]:FRAMe:SYNC:HOLDoff", null, true, true));
			_sharingTable.Add("GateFrameSyncHoldoffState", new SharingInfo("TRIGger[:SEQuence]:FRAMe:SYNC:HOLDoff:STATe", null, true, true));
			_sharingTable.Add("Periodic Timer Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:DELay", null, true, true));
			_sharingTable.Add("Periodic Timer Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:DELay:STATe", null, true, true));
            
			_sharingTable.Add("Trigger Holdoff Type", new SharingInfo(ScpiStrings.TrigSeqHoldType, null, true, true));
            _sharingTable.Add("Automatic Trigger Time", new SharingInfo("TRIGger[:SEQuence]:ATRigger[:TIME]", null, true, true));
            _sharingTable.Add("Automatic Trigger Time State", new SharingInfo(":TRIGger[:SEQuence]:ATRigger:STATe", null, true, true));
            _sharingTable.Add("Trigger Holdoff", new SharingInfo("TRIGger[:SEQuence]:HOLDoff", null, true, true));
            _sharingTable.Add("Trigger Holdoff State", new SharingInfo(":TRIGger[:SEQuence]:HOLDoff:STATe", null, true, true));
            
			_sharingTable.Add("RFBurst Trigger Bandwidth", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:PATH", null, true, true));
			_sharingTable.Add("RFBurst Trigger Bandwidth Auto", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:PATH:AUTO", null, true, true));
			_sharingTable.Add("Period Timer RfBurst Trigger Bandwidth", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:PATH", null, true, true));
			_sharingTable.Add("Period Timer RfBurst Trigger Bandwidth Auto", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:PATH:AUTO", null, true, true));

			// Backplane trigger entries are added by a helper into the same table.
			BackplaneTriggerParamSharing.AddSharingInfo(_sharingTable);

			// If the instrument lacks the hardware, the entry is kept with an empty SCPI string.
			// The parameter name is still registered for sharing.
			_sharingTable.Add("Mechanical Atten", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAtt : string.Empty, null, true, true));
			_sharingTable.Add("Mechanical Atten Auto", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAttAuto : string.Empty, null, true, true));
			_sharingTable.Add("Electrical Atten", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfEatt : string.Empty, null, true, true));
			_sharingTable.Add("Electrical Atten State", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfEattStat : string.Empty, null, true, true));
			_sharingTable.Add("Pre-Adjust Atten", new SharingInfo(ScpiStrings.SensPowRfRangOptAtt, null, true, true));
			_sharingTable.Add("RF Input Range", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfRangAuto : string.Empty, null, true, true));
			_sharingTable.Add("Mechanical Atten Step Size", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAttStep : string.Empty, null, true, true));
			_sharingTable.Add("Internal Preamp", new SharingInfo(IoUtils.InternalPreampAvailable ? ScpiStrings.SensPowRfGainStat : string.Empty, null, true, true));
			_sharingTable.Add("Internal Preamp Band", new SharingInfo(IoUtils.InternalPreampAvailable ? ScpiStrings.SensPowRfGainBand : string.Empty, null, true, true));
			_sharingTable.Add("Preselector Adjust", new SharingInfo(IoUtils.PreselScpiAvailable ? ScpiStrings.SensPowRfPadj : string.Empty, null, true, true));

			// This entry is shared by name only, with an empty SCPI string.
			_sharingTable.Add("IsBandZero", new SharingInfo("", null, true, true));
			_sharingTable.Add("RangeInDbm", new SharingInfo(IoUtils.RFInputPowerRangingAvailable ? ScpiStrings.SensPowRfRange : string.Empty, null, true, true));

			_sharingTable.Add("Mixer Level Offset", new SharingInfo(IoUtils.RFInputPowerRangingAvailable ? ScpiStrings.SensPowRfRangeMixOffset : string.Empty, null, true, true));
			_sharingTable.Add("FrontEnd Gain", new SharingInfo(ScpiStrings.ServPowFeGain, null, true, true));
			_sharingTable.Add("FrontEnd Gain Mode", new SharingInfo(ScpiStrings.ServPowFeGainMode, null, true, true));

            _sharingTable.Add("Microwave Path Control", new SharingInfo(IoUtils.PreselScpiAvailable ? "[:SENSe]:POWer[:RF]:MW:PATH" : string.Empty, null, true, true));
            _sharingTable.Add("Microwave Preselector Bypass BWC", new SharingInfo(IoUtils.PreselScpiAvailable ? "[:SENSe]:POWer[:RF]:MW:PRESelector[:STATe]" : string.Empty, null, true, true));
			
			_sharingTable.Add("BBIQ Range Auto", new SharingInfo("[:SENSe]:VOLTage:IQ:RANGe:AUTO", null, true, true));
			_sharingTable.Add("BBIQ Range QSameAsI", new SharingInfo("[:SENSe]:VOLTage:IQ:MIRRored", null, true, true));
			_sharingTable.Add("BBIQ I Range", new SharingInfo("[:SENSe]:VOLTage:IQ:I:RANGe:LEVel", null, true, true));
			_sharingTable.Add("BBIQ Q Range", new SharingInfo("[:SENSe]:VOLTage:IQ:Q:RANGe:LEVel", null, true, true));

			_sharingTable.Add("BBIQ Mag Trigger Level", new SharingInfo(":TRIGger[:SEQuence]:IQMag:LEVel", null, true, true));
			_sharingTable.Add("BBIQ Mag Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:IQMag:SLOPe", null, true, true));
			_sharingTable.Add("BBIQ Mag Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:IQMag:DELay", null, true, true));
			_sharingTable.Add("BBIQ Mag Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:IQMag:DELay:STATe", null, true, true));
			_sharingTable.Add("BBIQ I Trigger Level", new SharingInfo(":TRIGger[:SEQuence]:IDEMod:LEVel", null, true, true));
			_sharingTable.Add("BBIQ I Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:IDEMod:SLOPe", null, true, true));
			_sharingTable.Add("BBIQ I Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:IDEMod:DELay", null, true, true));
			_sharingTable.Add("BBIQ I Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:IDEMod:DELay:STATe", null, true, true));
			_sharingTable.Add("BBIQ Q Trigger Level", new SharingInfo(":TRIGger[:SEQuence]:QDEMod:LEVel", null, true, true));
			_sharingTable.Add("BBIQ Q Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:QDEMod:SLOPe", null, true, true));
			_sharingTable.Add("BBIQ Q Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:QDEMod:DELay", null, true, true));
			_sharingTable.Add("BBIQ Q Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:QDEMod:DELay:STATe", null, true, true));

			_sharingTable.Add("BBIQ I Input Trigger Level", new SharingInfo(":TRIGger[:SEQuence]:IINPut:LEVel", null, true, true));
			_sharingTable.Add("BBIQ I Input Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:IINPut:SLOPe", null, true, true));
			_sharingTable.Add("BBIQ I Input Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:IINPut:DELay", null, true, true));
			_sharingTable.Add("BBIQ I Input Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:IINPut:DELay:STATe", null, true, true));
			_sharingTable.Add("BBIQ Q Input Trigger Level", new SharingInfo(":TRIGger[:SEQuence]:QINPut:LEVel", null, true, true));
			_sharingTable.Add("BBIQ Q Input Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:QINPut:SLOPe", null, true, true));
			_sharingTable.Add("BBIQ Q Input Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:QINPut:DELay", null, true, true));
			_sharingTable.Add("BBIQ Q Input Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:QINPut:DELay:STATe", null, true, true));

            _sharingTable.Add("BBIQ Aux Mag Trigger Level", new SharingInfo(":TRIGger[:SEQuence]:AIQMag:LEVel", null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger Slope", new SharingInfo(":TRIGger[:SEQuence]:AIQMag:SLOPe", null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger Delay", new SharingInfo(":TRIGger[:SEQuence]:AIQMag:DELay", null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger Delay State", new SharingInfo(":TRIGger[:SEQuence]:AIQMag:DELay:STATe", null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger CF", new SharingInfo(":TRIGger[:SEQuence]:AIQMag:CENTer", null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger BW", new SharingInfo(":TRIGger[:SEQuence]:AIQMag:BANDwidth", null, true, true));

			// Gate entries are added by GateParamFactory before Configure.
			GateParamFactory.AddStateSharing(_sharingTable, true);
			// Must run after every Add above, because it applies the table as built at this point.
			StateSharing.Configure(this, _sharingTable);
        }

		/// <summary>
		/// Initialize data objects to prepare for both switched/non-switched modes.
		/// </summary>
		private void InitializeDataObjectByMode()
		{
			// This makes the immediate action run DoCurrentMeasToCaptureBuffer when it fires.
			_currentMeasToCaptureBuffer.CallbackDelegate = new DoCurrentMeasToCaptureBufferDelegate(DoCurrentMeasToCaptureBuffer);

			var mechanicalAttenStepSize = DDUtil.NullCheck(DataDictionary, "Mechanical Atten Step Size") as IRelativeAmplitudeParameter;
			IRelativeAmplitudeParameter mechanicalAtten = DDUtil.NullCheck(DataDictionary, "Mechanical Atten") as IRelativeAmplitudeParameter;
			// Step keys, knob turns and typed entry for mechanical attenuation all follow the
			// step-size parameter given to these providers.
			mechanicalAtten.StepProvider = new MechAttenStepProvider(mechanicalAttenStepSize);
			mechanicalAtten.RpgProvider = new MechAttenRpgProvider(mechanicalAttenStepSize);
			mechanicalAtten.EntryQuantizer = new MechAttenQuantizationProvider(mechanicalAttenStepSize);
		}

        /// <summary>
        /// Enables the data source selection only for measurements
        /// that support IQ capture; otherwise forces measured data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeasurementSwitched(object sender, EventArgs e)
        {
            IIQCaptureMeasurement meas = CurrentMeasurement as IIQCaptureMeasurement;
            if (meas != null)
            {
                _dataSource.Enabled = true;
            }
            else
            {
                // The value is forced to Measured before the parameter is disabled, so a
                // measurement without IQ capture is not left on a capture-buffer source.
                _dataSource.Value = DataSourceSoapp.Measured;
                _dataSource.Enabled = false;
            }
        }

        #endregion

        #endregion

        #region IIQCaptureApplication Implementation

        /// <summary>
        /// Gets the CaptureBuffer.
        /// </summary>
        public SingleArray CaptureBuffer { get; set; }

        /// <summary>
        /// Gets the IQDataTable.
        /// </summary>
        public Hashtable IQDataTable { get; set; }

        /// <summary>
        /// Runs only when the current measurement supports IQ capture; otherwise nothing happens
        /// and the validity flag stays as it was.
        /// </summary>
        public void DoCurrentMeasToCaptureBuffer()
      	{
	        IIQCaptureMeasurement meas = CurrentMeasurement as IIQCaptureMeasurement;
	        if (meas != null)
	        {
	            meas.StoreRawdataToCaptureBuffer();
	            // The validity flag is refreshed after the store, so it reflects the buffer the
	            // measurement just wrote.
	            UpdateStatusForCaptureBuffer();
            }
      	}

        /// <summary>
        /// Updates the status of the capture buffer.
        /// </summary>
        public void UpdateStatusForCaptureBuffer()
        {
            // Examples: a null buffer gives false, a buffer of Length 0 gives false, and a buffer
            // of 1 or more elements gives true.
            _isCaptureBufferValid.Value = CaptureBuffer != null && CaptureBuffer.Length > 0;
        }

        #endregion

        #region Scpi

        /// <summary>
        /// Add scpi strings to the scpi tree.
        /// </summary>
        /// <param name="theTree"></param>
        protected override void AddScpi(ScpiTree theTree)
		{
			//Add InitPau Resume Scpi commands
			base.AddScpi(theTree);
			// Adds the init, pause and resume commands after the base SCPI tree has been built.
			base.AddInitPauResCommands(theTree);
		}
		
		#endregion

		#region Other (IApplcation required methods)

        /// <summary>
        /// The preset function, resets measurement end ready for triggering.
        /// </summary>
		public override void Preset(bool ieee)
		{
			base.Preset(ieee);

			// License gating is reapplied after the base preset, so default radio standard and
			// measurement availability follow the current license.
			SetMeasurementLicense();
		}

		protected override void DoStart()
		{
			// Each external gain object is optional and skipped if missing. Only the external
			// preamp gain is enabled; the MS and BTS gain and loss values are disabled.
			IRelativeAmplitudeParameter extGainPreampDbObj = DataDictionary["ExtGainPreampDb"] as IRelativeAmplitudeParameter;
			if (extGainPreampDbObj != null)
				extGainPreampDbObj.Enabled = true;

			IRelativeAmplitudeParameter extGainMsDbObj = DataDictionary["ExtGainMsDb"] as IRelativeAmplitudeParameter;
			if (extGainMsDbObj != null)
				extGainMsDbObj.Enabled = false;

			IRelativeAmplitudeParameter extGainBtsDbObj = DataDictionary["ExtGainBtsDb"] as IRelativeAmplitudeParameter;
			if (extGainBtsDbObj != null)
				extGainBtsDbObj.Enabled = false;

			IRelativeAmplitudeParameter extGainMsLossDbObj = DataDictionary["ExtGainMsLossDb"] as IRelativeAmplitudeParameter;
			if (extGainMsLossDbObj != null)
				extGainMsLossDbObj.Enabled = false;

			IRelativeAmplitudeParameter extGainBtsLossDbObj = DataDictionary["ExtGainBtsLossDb"] as IRelativeAmplitudeParameter;
			if (extGainBtsLossDbObj != null)
				extGainBtsLossDbObj.Enabled = false;

			IEnumParameter extGainEnumObj = DataDictionary["ExtGainEnum"] as IEnumParameter;
			if (extGainEnumObj != null)
				extGainEnumObj.Value = ExtGain.ExtPreamp;
			
			// Both external gain selectors are set to ExtPreamp, matching the one gain value left
			// enabled above.
			_extGainValueSelect.Value = ExtGain.ExtPreamp; 

		    IEnumParameter mwPathControl = DataDictionary["Microwave Path Control"] as IEnumParameter;
		    // The microwave path is reset to Auto on each start when that parameter exists.
		    if (mwPathControl != null)
		        mwPathControl.Value = MicrowavePathEnum.Auto; 

			// Parameters are coupled after all the settings above, so couplings see the final
			// values before the base start.
			CoupleParameters();
			base.DoStart();
        }

        public override void ReleaseResources()
        {
            // The capture buffer is freed before the base class releases its resources.
            ReleaseCaptureBuffer();
            base.ReleaseResources();
        }

        private void ReleaseCaptureBuffer()
        {
            if (CaptureBuffer != null)
            {
                // The buffer is nulled after Dispose, so a second call from Dispose is a no-op and
                // the validity check sees no buffer.
                CaptureBuffer.Dispose();				
                CaptureBuffer = null;
            }
        }

        #endregion

        #region Dispose Private Helpers
        protected override void Dispose(bool disposing)
		{
            if (disposing)
			{
                // Removing with a new delegate instance still detaches the handler, because
                // delegates compare equal by target and method. This happens only on explicit
                // disposal.
                MeasurementSwappedEvent -= new EventHandler(MeasurementSwitched);
			}

            // Data Objects
            ReleaseCaptureBuffer();

			base.Dispose(disposing);
		}
		#endregion

        /// <summary>
        /// Matches the parameterless signature of DoCurrentMeasToCaptureBuffer, and is used to bind
        /// it as the immediate action callback.
        /// </summary>
        public delegate void DoCurrentMeasToCaptureBufferDelegate();
	}
}
