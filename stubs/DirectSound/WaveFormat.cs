// Stands in for Managed DirectX 1.1 Microsoft.DirectX.DirectSound.WaveFormat / WaveFormatTag:
// the wave format description that 013_GalroRel (RiffWaveManager.GetMDXWaveFormat, MdxInfo) fills and reads.
namespace Microsoft.DirectX.DirectSound
{
	public enum WaveFormatTag : short
	{
		Pcm = 1,
		IeeeFloat = 3
	}

	public struct WaveFormat
	{
		public WaveFormatTag FormatTag { get; set; }
		public short Channels { get; set; }
		public int SamplesPerSecond { get; set; }
		public int AverageBytesPerSecond { get; set; }
		public short BlockAlign { get; set; }
		public short BitsPerSample { get; set; }
	}
}
