/*
 * Builds two enum states whose members are switched on or off by the two licence flags captured at
 * construction: Radio Standard, defaulting to IEEE802_15_4, and Preset To, defaulting to
 * Zigbee2450MHz. The defaults stay the same whichever licences are granted. CreateStates stores
 * fresh objects under the shared names, so calling it again replaces the earlier states and resets
 * every member from the captured flags.
 */
using Keysight.SA.Data;
using Agilent.SA.Application;
using Agilent.SA.Measurements.DDemod;

namespace Agilent.SA.ZigBee
{
	/// <summary>
	/// Creates the mode's Radio Standard and Preset To states, their members enabled by the
	/// licensed standards.
	/// </summary>
	public class ZigBeeModeStateFactory : IStateFactory
	{
		private readonly DataDictionary _dataDictionary;
		private readonly bool _isZigBeeEnabled;
		private readonly bool _isZWaveEnabled;

		public ZigBeeModeStateFactory(DataDictionary dataDictionary, bool isZigBeeEnabled, bool isZWaveEnabled, bool reserved)
		{
			_dataDictionary = dataDictionary;
			_isZigBeeEnabled = isZigBeeEnabled;
			_isZWaveEnabled = isZWaveEnabled;
		}

		public void CreateStates()
		{
			EnumParameter radioStd = new EnumParameter(DigitalDemodRadioStandard.IEEE802_15_4);
			// Every member of both enums is set explicitly, because GetEnumMemberInfo would
			// otherwise leave a member enabled. For example, with (false, true) only ZWaveR3 and
			// the three ZWaveR3 presets end up enabled.
			radioStd.GetEnumMemberInfo(DigitalDemodRadioStandard.IEEE802_15_4).Enabled = _isZigBeeEnabled;
			radioStd.GetEnumMemberInfo(DigitalDemodRadioStandard.ZWaveR3).Enabled = _isZWaveEnabled;
			_dataDictionary[Names.RadioStandard] = radioStd;

			EnumParameter presetTo = new EnumParameter(DigitalDemodMeasConfig.Zigbee2450MHz);
			presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee2450MHz).Enabled = _isZigBeeEnabled;
			presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee868MHz).Enabled = _isZigBeeEnabled;
			presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.Zigbee915MHz).Enabled = _isZigBeeEnabled;
			presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_100K).Enabled = _isZWaveEnabled;
			presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_40K).Enabled = _isZWaveEnabled;
			presetTo.GetEnumMemberInfo(DigitalDemodMeasConfig.ZWaveR3_9_6K).Enabled = _isZWaveEnabled;
			_dataDictionary[Names.DigitalDemodPresetTo] = presetTo;
		}
	}
}
