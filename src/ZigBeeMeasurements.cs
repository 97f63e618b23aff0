using Agilent.SA.Application;
using Agilent.SA.Measurements;

namespace Agilent.SA.Measurements.Acpr
{
	/// <summary>
	/// The ZigBee adjacent channel power measurement.
	/// </summary>
	public class ZigBeeAcprMeasurement : MeasurementBase
	{
		public ZigBeeAcprMeasurement(ApplicationBase app, MeasConfig config, MeasMode mode, int offsetCount)
			: base("ACP", app, config, mode, offsetCount)
		{
		}
	}
}

namespace Agilent.SA.Measurements.Sem
{
	/// <summary>
	/// The ZigBee spectrum emission mask measurement.
	/// </summary>
	public class ZigBeeSemMeasurement : MeasurementBase
	{
		public ZigBeeSemMeasurement(ApplicationBase app, MeasConfig config, MeasMode mode, int offsetCount)
			: base("SEM", app, config, mode, offsetCount)
		{
		}
	}
}

namespace Agilent.SA.Measurements.Ccdf
{
	/// <summary>
	/// The ZigBee power statistics CCDF measurement.
	/// </summary>
	public class ZigBeeCcdfMeasurement : MeasurementBase
	{
		public ZigBeeCcdfMeasurement(ApplicationBase app, MeasConfig config, MeasMode mode)
			: base("CCDF", app, config, mode)
		{
		}
	}
}

namespace Agilent.SA.Measurements.ChannelPower
{
	/// <summary>
	/// The ZigBee channel power measurement.
	/// </summary>
	public class ZigBeeChpMeasurement : MeasurementBase
	{
		public ZigBeeChpMeasurement(ApplicationBase app, MeasConfig config, MeasMode mode)
			: base("Channel Power", app, config, mode)
		{
		}
	}
}
