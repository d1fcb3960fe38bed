// Stands in for Managed DirectX 1.1 Microsoft.DirectX.DirectSound.Device and its Caps: a sound
// device without hardware. It has no hardware buffers or memory, so every capability reads zero or false.
namespace Microsoft.DirectX.DirectSound
{
	public class Device
	{
		public Caps Caps { get { return new Caps(); } }
	}

	public struct Caps
	{
		public bool Certified { get; }
		public bool ContinuousRate { get; }
		public bool EmulateDriver { get; }
		public int FreeHardware3DAllBuffers { get; }
		public int FreeHardware3DStaticBuffers { get; }
		public int FreeHardware3DStreamingBuffers { get; }
		public int FreeHardwareMemoryBytes { get; }
		public int FreeHardwareMixingAllBuffers { get; }
		public int FreeHardwareMixingStaticBuffers { get; }
		public int FreeHardwareMixingStreamingBuffers { get; }
		public int MaxContigousFreeHardwareMemoryBytes { get; }
		public int MaxHardware3DAllBuffers { get; }
		public int MaxHardware3DStaticBuffers { get; }
		public int MaxHardware3DStreamingBuffers { get; }
		public int MaxHardwareMixingAllBuffers { get; }
		public int MaxHardwareMixingStaticBuffers { get; }
		public int MaxHardwareMixingStreamingBuffers { get; }
		public int MaxSecondarySampleRate { get; }
		public int MinSecondarySampleRate { get; }
		public int PlayCpuOverheadSoftwareBuffers { get; }
		public bool Primary16Bit { get; }
		public bool Primary8Bit { get; }
		public bool PrimaryBuffers { get; }
		public bool PrimaryMono { get; }
		public bool PrimaryStereo { get; }
		public bool Secondary16Bit { get; }
		public bool Secondary8Bit { get; }
		public bool SecondaryMono { get; }
		public bool SecondaryStereo { get; }
		public int TotalHardwareMemoryBytes { get; }
		public int UnlockTransferRateHardwareBuffers { get; }
	}
}
