namespace Agilent.SA.ZigBee
{
	/// <summary>
	/// The standards that the "ZigBee" licence can grant.
	/// </summary>
	public enum ZigBeeType
	{
		ZigBeeBaseStd,
		ZWaveBaseStd,
	}
}
