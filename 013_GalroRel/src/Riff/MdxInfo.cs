//----------------------------------------------------------------------
// NameSpace: GalroRel.Riff
// Class: MdxInfo
// Purpose: This class is used to describe pertinent DirectX attributes
// present in the DirectSound and DirectShow libraries.

using System.Text;
using Microsoft.DirectX.DirectSound;

namespace GalroRel.Riff
{
	/// <summary>
	/// Static helpers that turn DirectSound objects into multi-line text, one "Label: value" line
	/// per property, for display or logging. Labels are padded with spaces so the values line up in
	/// one column under a fixed-width font.
	/// </summary>
	public class MdxInfo
	{
		/// <summary>
		/// The private constructor means the class is never instantiated; every member is static
		/// and is called through the class name.
		/// </summary>
		private MdxInfo() {}

		/// <summary>
		/// Returns a header line followed by six lines, each ending in "\n". For CD-quality stereo
		/// the Channels line reads "Channels:               2". FormatTag is printed through the
		/// enum's ToString, so a known value appears by name rather than by number.
		/// RiffWaveManager.WaveFormatAsString uses the same header and labels for its own fields,
		/// so the two outputs can be compared line by line.
		/// </summary>
		static public string WaveFormatAsString(WaveFormat wf)
		{
			StringBuilder	sb	= new StringBuilder("MDX WaveFormat Properties:\n");

			sb.AppendFormat("AverageBytesPerSecond:  {0}\n", wf.AverageBytesPerSecond);
			sb.AppendFormat("BitsPerSample:          {0}\n", wf.BitsPerSample);
			sb.AppendFormat("BlockAlign:             {0}\n", wf.BlockAlign);
			sb.AppendFormat("Channels:               {0}\n", wf.Channels);
			sb.AppendFormat("FormatTag:              {0}\n", wf.FormatTag);
			sb.AppendFormat("SamplesPerSecond:       {0}\n", wf.SamplesPerSecond);

			return sb.ToString();
		}

		/// <summary>
		/// Prints only the free-resource counters and the software-buffer CPU overhead. All nine of
		/// these lines also appear, with the same labels, in DeviceCapsAsString. A null device
		/// throws NullReferenceException on the first Caps access.
		/// </summary>
		static public string VariableDeviceCapsAsString(Device d)
		{
			StringBuilder	sb	= new StringBuilder();

			// AppendFormat is given no arguments here, so the literal must not contain braces; a
			// brace would raise FormatException.
			sb.AppendFormat("DirectX Device Capabilities that can change:\n");
			sb.AppendFormat("FreeHardware3DAllBuffers:             {0}\n", d.Caps.FreeHardware3DAllBuffers);
			sb.AppendFormat("FreeHardware3DStaticBuffers:          {0}\n", d.Caps.FreeHardware3DStaticBuffers);
			sb.AppendFormat("FreeHardware3DStreamingBuffers:       {0}\n", d.Caps.FreeHardware3DStreamingBuffers);
			sb.AppendFormat("FreeHardwareMemoryBytes:              {0}\n", d.Caps.FreeHardwareMemoryBytes);
			sb.AppendFormat("FreeHardwareMixingAllBuffers:         {0}\n", d.Caps.FreeHardwareMixingAllBuffers);
			sb.AppendFormat("FreeHardwareMixingStaticBuffers:      {0}\n", d.Caps.FreeHardwareMixingStaticBuffers);
			sb.AppendFormat("FreeHardwareMixingStreamingBuffers:   {0}\n", d.Caps.FreeHardwareMixingStreamingBuffers);
			sb.AppendFormat("MaxContigousFreeHardwareMemoryBytes:  {0}\n", d.Caps.MaxContigousFreeHardwareMemoryBytes);
			sb.AppendFormat("PlayCpuOverheadSoftwareBuffers:       {0}\n", d.Caps.PlayCpuOverheadSoftwareBuffers);

			return sb.ToString();
		}

		/// <summary>
		/// Prints the full capability set: driver flags, free and maximum buffer counts, secondary
		/// sample-rate bounds, primary and secondary format support, and memory and transfer
		/// figures. The output is a superset of VariableDeviceCapsAsString.
		/// </summary>
		static public string DeviceCapsAsString(Device d)
		{
			StringBuilder	sb	= new StringBuilder();

			sb.AppendFormat("DirectX Device Capabilities:\n");
			// The label says "Driver WDM Certified", but the value comes from Caps.Certified.
			// Searching the output for the property name will not find this line.
			sb.AppendFormat("Driver WDM Certified:                 {0}\n", d.Caps.Certified);
			sb.AppendFormat("ContinuousRate:                       {0}\n", d.Caps.ContinuousRate);
			sb.AppendFormat("EmulateDriver:                        {0}\n", d.Caps.EmulateDriver);
			sb.AppendFormat("FreeHardware3DAllBuffers:             {0}\n", d.Caps.FreeHardware3DAllBuffers);
			sb.AppendFormat("FreeHardware3DStaticBuffers:          {0}\n", d.Caps.FreeHardware3DStaticBuffers);
			sb.AppendFormat("FreeHardware3DStreamingBuffers:       {0}\n", d.Caps.FreeHardware3DStreamingBuffers);
			sb.AppendFormat("FreeHardwareMemoryBytes:              {0}\n", d.Caps.FreeHardwareMemoryBytes);
			sb.AppendFormat("FreeHardwareMixingAllBuffers:         {0}\n", d.Caps.FreeHardwareMixingAllBuffers);
			sb.AppendFormat("FreeHardwareMixingStaticBuffers:      {0}\n", d.Caps.FreeHardwareMixingStaticBuffers);
			sb.AppendFormat("FreeHardwareMixingStreamingBuffers:   {0}\n", d.Caps.FreeHardwareMixingStreamingBuffers);
			sb.AppendFormat("MaxContigousFreeHardwareMemoryBytes:  {0}\n", d.Caps.MaxContigousFreeHardwareMemoryBytes);
			sb.AppendFormat("MaxHardware3DAllBuffers:              {0}\n", d.Caps.MaxHardware3DAllBuffers);
			sb.AppendFormat("MaxHardware3DStaticBuffers:           {0}\n", d.Caps.MaxHardware3DStaticBuffers);
			sb.AppendFormat("MaxHardware3DStreamingBuffers:        {0}\n", d.Caps.MaxHardware3DStreamingBuffers);
			sb.AppendFormat("MaxHardwareMixingAllBuffers:          {0}\n", d.Caps.MaxHardwareMixingAllBuffers);
			sb.AppendFormat("MaxHardwareMixingStaticBuffers:       {0}\n", d.Caps.MaxHardwareMixingStaticBuffers);
			sb.AppendFormat("MaxHardwareMixingStreamingBuffers:    {0}\n", d.Caps.MaxHardwareMixingStreamingBuffers);
			sb.AppendFormat("MaxSecondarySampleRate:               {0}\n", d.Caps.MaxSecondarySampleRate);
			sb.AppendFormat("MinSecondarySampleRate:               {0}\n", d.Caps.MinSecondarySampleRate);
			sb.AppendFormat("PlayCpuOverheadSoftwareBuffers:       {0}\n", d.Caps.PlayCpuOverheadSoftwareBuffers);
			sb.AppendFormat("Primary16Bit:                         {0}\n", d.Caps.Primary16Bit);
			sb.AppendFormat("Primary8Bit:                          {0}\n", d.Caps.Primary8Bit);
			sb.AppendFormat("PrimaryBuffers:                       {0}\n", d.Caps.PrimaryBuffers);
			sb.AppendFormat("PrimaryMono:                          {0}\n", d.Caps.PrimaryMono);
			sb.AppendFormat("PrimaryStereo:                        {0}\n", d.Caps.PrimaryStereo);
			sb.AppendFormat("Secondary16Bit:                       {0}\n", d.Caps.Secondary16Bit);
			sb.AppendFormat("Secondary8Bit:                        {0}\n", d.Caps.Secondary8Bit);
			sb.AppendFormat("SecondaryMono:                        {0}\n", d.Caps.SecondaryMono);
			sb.AppendFormat("SecondaryStereo:                      {0}\n", d.Caps.SecondaryStereo);
			sb.AppendFormat("TotalHardwareMemoryBytes:             {0}\n", d.Caps.TotalHardwareMemoryBytes);
			sb.AppendFormat("UnlockTransferRateHardwareBuffers:    {0}\n", d.Caps.UnlockTransferRateHardwareBuffers);

			return sb.ToString();
		}

		/// <summary>
		/// Prints the BufferCaps flags and sizes, one per line, after the header that is passed to
		/// the StringBuilder constructor. Boolean flags print as True or False. BufferBytes gives
		/// the buffer size in bytes.
		/// </summary>
		static public string BufferCapsAsString(BufferCaps bc)
		{
			StringBuilder	sb	= new StringBuilder("MDX BufferCaps Properties:\n");

			sb.AppendFormat("BufferBytes:             {0}\n", bc.BufferBytes);
			sb.AppendFormat("CanGetCurrentPosition:   {0}\n", bc.CanGetCurrentPosition);
			sb.AppendFormat("Control3D:               {0}\n", bc.Control3D);
			sb.AppendFormat("ControlEffects:          {0}\n", bc.ControlEffects);
			sb.AppendFormat("ControlFrequency:        {0}\n", bc.ControlFrequency);
			sb.AppendFormat("ControlPan:              {0}\n", bc.ControlPan);
			sb.AppendFormat("ControlPositionNotify:   {0}\n", bc.ControlPositionNotify);
			sb.AppendFormat("ControlVolume:           {0}\n", bc.ControlVolume);
			sb.AppendFormat("GlobalFocus:             {0}\n", bc.GlobalFocus);
			sb.AppendFormat("LocateInHardware:        {0}\n", bc.LocateInHardware);
			sb.AppendFormat("LocateInSoftware:        {0}\n", bc.LocateInSoftware);
			sb.AppendFormat("LocationDefer:           {0}\n", bc.LocationDefer);
			sb.AppendFormat("Mute3DAtMaximumDistance: {0}\n", bc.Mute3DAtMaximumDistance);
			sb.AppendFormat("PlayCpuOverhead:         {0}\n", bc.PlayCpuOverhead);
			sb.AppendFormat("PrimaryBuffer:           {0}\n", bc.PrimaryBuffer);
			sb.AppendFormat("StaticBuffer:            {0}\n", bc.StaticBuffer);
			sb.AppendFormat("StickyFocus:             {0}\n", bc.StickyFocus);
			sb.AppendFormat("UnlockTransferRate:      {0}\n", bc.UnlockTransferRate);

			// Like the other helpers, the result ends with "\n", so callers can concatenate
			// several reports without adding separators.
			return sb.ToString();
		}
	}
}
