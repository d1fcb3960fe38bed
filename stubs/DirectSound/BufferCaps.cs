// Stands in for Managed DirectX 1.1 Microsoft.DirectX.DirectSound.BufferCaps: the size and flags
// of a sound buffer, as MdxInfo.BufferCapsAsString reads them.
namespace Microsoft.DirectX.DirectSound
{
	public struct BufferCaps
	{
		public int BufferBytes { get; set; }
		public bool CanGetCurrentPosition { get; set; }
		public bool Control3D { get; set; }
		public bool ControlEffects { get; set; }
		public bool ControlFrequency { get; set; }
		public bool ControlPan { get; set; }
		public bool ControlPositionNotify { get; set; }
		public bool ControlVolume { get; set; }
		public bool GlobalFocus { get; set; }
		public bool LocateInHardware { get; set; }
		public bool LocateInSoftware { get; set; }
		public bool LocationDefer { get; set; }
		public bool Mute3DAtMaximumDistance { get; set; }
		public int PlayCpuOverhead { get; set; }
		public bool PrimaryBuffer { get; set; }
		public bool StaticBuffer { get; set; }
		public bool StickyFocus { get; set; }
		public int UnlockTransferRate { get; set; }
	}
}
