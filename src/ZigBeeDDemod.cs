using Keysight.NativeMemory.Arrays;
using Agilent.SA.Application;
using Agilent.SA.Measurements;

namespace Agilent.SA.Measurements.DDemod
{
	/// <summary>
	/// The ZigBee digital demodulation (EVM) measurement. It can store its raw IQ samples into
	/// the mode's capture buffer.
	/// </summary>
	public class ZigBeeDDemod : MeasurementBase, IIQCaptureMeasurement
	{
		public ZigBeeDDemod(string name, ApplicationBase app, MeasConfig config, MeasParamsConfig paramsConfig)
			: base(name, app, config, paramsConfig)
		{
		}

		/// <summary>
		/// Copies the raw IQ samples of the last acquisition into the application's capture
		/// buffer, disposing the previous buffer.
		/// </summary>
		public void StoreRawdataToCaptureBuffer()
		{
			IIQCaptureApplication app = (IIQCaptureApplication)Application;
			if (app.CaptureBuffer != null)
				app.CaptureBuffer.Dispose();
			app.CaptureBuffer = new SingleArray(RawIQData ?? new float[0]);
		}
	}
}
