/*
 * Builds the mode's own states with their starting values: Data Source at Measured, the
 * capture-valid flag false and the external gain selector at ExtPreamp. Those three and the
 * capture action are kept in fields, while four attenuator states are held only by the
 * DataDictionary. Each state is stored under a fixed name, so calling this again replaces the
 * earlier objects.
 */
using Keysight.SA.Data;
using Agilent.SA.Types;

namespace Agilent.SA.ZigBee
{
	public partial class ZigBeeApplication
	{
#region Data objects

		/// <summary>
		/// Creates the mode's own data objects and the attenuator states it shares, and registers
		/// them in the DataDictionary.
		/// </summary>
		private void InitializeDataObjects()
		{
			_dataSource = new EnumParameter(DataSourceSoapp.Measured);
			DataDictionary["Data Source"] = _dataSource;

			_currentMeasToCaptureBuffer = new ImmediateAction();
			DataDictionary["Current Meas To Capture Buffer"] = _currentMeasToCaptureBuffer;

			_isCaptureBufferValid = new BooleanParameter(false);
			DataDictionary["Is Capture Buffer Valid"] = _isCaptureBufferValid;

			_extGainValueSelect = new EnumParameter(ExtGain.ExtPreamp);
			DataDictionary["Ext Gain Value Select"] = _extGainValueSelect;

			DataDictionary["Mechanical Atten Step Size"] = new RelativeAmplitudeParameter();
			DataDictionary["Mechanical Atten"] = new RelativeAmplitudeParameter();
			DataDictionary["Electrical Atten State"] = new BooleanParameter(false);
			DataDictionary["Pre-Adjust Atten"] = new EnumParameter(OptimizeAtten.Off);
		}

#endregion
	}
}
