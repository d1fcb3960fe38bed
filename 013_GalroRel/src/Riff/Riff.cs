//======================================================================
// NameSpace:	GalroRel.Riff
// Class:		RiffWaveManager
// Purpose:
//	The RiffWaveManager class is an abstract class used to define the
// members of RiffWaveReader and RiffWaveWriter classes.
//
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;


namespace GalroRel.Riff
{
	// Enumeration definition of all possible values that might be encountered in a
	// RIFF file.  This list is *not* exhuastive of all possible combintions for this
	// field, however.

	public enum WaveFormatTag : int
	{
		/// <summary>
		/// The values are the format codes stored in the fmt chunk; the reader casts the raw 16-bit
		/// field directly, so codes not listed here still load as unnamed enum values.
		/// </summary>
		None	= 0,
		Pcm		= 1,
		Float	= 3,	// e.g., Managed Direct Sound "pomp" sounds
	};

	// Pcm16Frame encompasses data from left and right channel of the audio file.
	// This structure is always 4 bytes in length for multichannel audio data
	// (unless it becomes necessary to define this type to parallel WAV
	// hardware(s)--not likely).	
	//----------------------------------------------------------------------
	public struct Pcm16Frame
	{
		/// <summary>
		/// Field order is left then right, matching the interleaved order in which 16-bit stereo
		/// samples are read and written.
		/// </summary>
		public short	Lch;
		public short	Rch;

		public override string ToString() 
		{
			return string.Format("Lch: {0, 6}  Rch: {1, 6}", Lch, Rch);
		}
	}

	// RiffWaveManager is an *abstract* class, not specific to Wave files, but
	// RIFF files of any subtype.

	public abstract class RiffWaveManager : IDisposable
	{
		// Data values general to all RIFF files as described in data definition block.
		//
		// Channels
		// Samples Per Second
		// Average Bytes Per Second
		// Block Align
		// Bits Per Sample
		//------------------------------------------------------------

		// Note all fields in child classes are expected touched but not necessarily used.

		protected Stream			m_Stream;						// We assume RIFF files are binary
		/// <summary>
		/// These fields mirror the fmt chunk in file order: tag, channels, rate, byte rate, block
		/// align, bits per sample.
		/// </summary>
		protected WaveFormatTag		m_FormatTag;
		protected short				m_Channels;
		protected int				m_SamplesPerSecond;
		protected int				m_AverageBytesPerSecond;		// Presumed mandatory--not really
		protected short				m_BlockAlign;
		protected short				m_BitsPerSample;
		protected long				m_StreamLength;
		/// <summary>
		/// Byte offset of the first sample, just past the data chunk's size field; frame and byte
		/// positions are measured from here.
		/// </summary>
		protected long				m_DataStart;
		protected long				m_DataLength;

		// Inherited properties
		//---------------------
		public long Length { get { return m_Stream.Length; } }
		public bool CanRead { get { return m_Stream.CanRead; } }
		public bool CanWrite { get { return m_Stream.CanWrite; } }

		protected RiffWaveManager() {}	// No public cnstructors

		// Public methods

		// Convert information members of a WaveFormat initialized RiffWaveReader object
		// to strings for display purposes.

		public string WaveFormatAsString()
		{
			StringBuilder	sb	= new StringBuilder("MDX WaveFormat Properties:\n");

			sb.AppendFormat("AverageBytesPerSecond:  {0}\n", m_AverageBytesPerSecond);
			sb.AppendFormat("BitsPerSample:          {0}\n", m_BitsPerSample);
			sb.AppendFormat("BlockAlign:             {0}\n", m_BlockAlign);
			sb.AppendFormat("Channels:               {0}\n", m_Channels);
			sb.AppendFormat("FormatTag:              {0}\n", m_FormatTag);
			sb.AppendFormat("SamplesPerSecond:       {0}\n", m_SamplesPerSecond);

			return sb.ToString();
		}


		// WaveFileInfoAsString returns the format parameters of the wave file, as well
		// as the stream length, the starting address of the data, and the data length
		// itself.

		public string WaveFileInfoAsString()
		{
			string sWaveFormat = WaveFormatAsString();
			StringBuilder sb = new StringBuilder(sWaveFormat);

			sb.AppendFormat("\n");
			sb.AppendFormat("Stream length is       {0}", m_StreamLength);
			sb.AppendFormat("Data field starts at byte position {0}", m_DataStart);
			sb.AppendFormat("Data field length is   {0}", m_DataLength);

			return sb.ToString();
		}


		// Convert this RiffWaveManager object's values to a managed directx WaveFormat object.

		public Microsoft.DirectX.DirectSound.WaveFormat GetMDXWaveFormat()
		{
			// Only PCM is mapped because the DirectSound format tag is set to Pcm unconditionally
			// below.
			if (m_FormatTag != WaveFormatTag.Pcm)
				throw new FormatException("RIFFWaveManager object represents a non-pcm 16 file.");

			// Build MDX WaveFormat from RIFF member variables
			Microsoft.DirectX.DirectSound.WaveFormat T = new Microsoft.DirectX.DirectSound.WaveFormat();

			T.FormatTag				= Microsoft.DirectX.DirectSound.WaveFormatTag.Pcm;
			T.AverageBytesPerSecond	= m_AverageBytesPerSecond;
			T.BitsPerSample			= m_BitsPerSample;
			T.BlockAlign			= m_BlockAlign;
			T.Channels				= m_Channels;
			T.SamplesPerSecond		= m_SamplesPerSecond;

			return T;
		}


		// Compute block index from file byte address.

		public long ByteAddressToFrameIndex(long byteAddressInFile)
		{
			// Example: with DataStart 44 and BlockAlign 4, byte address 444 gives (444 - 44) / 4 =
			// 100. Addresses before DataStart give negative results.
			long frameAddressInFile = byteAddressInFile - m_DataStart;

			return frameAddressInFile / m_BlockAlign;
		}


		// The following methods are supplied to behave as IDisposable methods: the
		// methods are identical, but a wrapper Close() exists to match .NET and
		// other CS conventions better.

		public virtual void Close()
		{
			Dispose();
		}


		protected bool Disposed
		{
			get
			{
				// Reads under the same lock as Dispose, so a caller sees either the state before
				// cleanup or the state after it.
				lock(this)
				{
					return m_Disposed;
				}
			}
		}

		// Implement IDisposable interface
		// Take the calling object off finalization queue to prevent finalization code
		// from running a second time.  Call cleanup method (terminates reads and writes and closes all handles.

		public void Dispose()
		{
			// The lock together with the m_Disposed check makes repeated or concurrent Dispose
			// calls run Cleanup only once.
			lock(this)
			{
				if (m_Disposed) return;
				Cleanup();
				m_Disposed = true;
				// After a completed dispose the finalizer must not call Cleanup again.
				GC.SuppressFinalize(this);
			}
		}

		// Cleanup data members.

		protected virtual void Cleanup()
		{
			if (m_Stream != null)
			{
				m_Stream.Close();
				m_Stream = null;
			}
		}

		// Make sure we have no unmanaged resources exposed.  Just to reiterate, in this implementation
		// Cleanup() may be called more than once: Dispose (public), Cleanup (protected, private).  Dispose
		// suppresses Finalize and if m_Disposed says we've done our cleanup, we don't get here.  If we *do*
		// get here it is because our client code has forgotten to manage the resource (i.e., close it or call Dispose).
		//
		// If we get here m_Disposed isn't true, but if client programmer forgives us, we *may* alls be alright.

		~RiffWaveManager()		// Destructor
		{
			// The finalizer does not check m_Disposed, so Cleanup overrides must tolerate running
			// on partly built objects, for example after a constructor that threw.
			Cleanup();
		}

		// Private properties

		private bool m_Disposed = false;
	}		// End RiffWaveManager

	//======================================================================


	public sealed class RiffWaveReader : RiffWaveManager
	{
		public WaveFormatTag FormatTag { get { return m_FormatTag; } }
		public short Channels { get { return m_Channels; } }
		public int SamplesPerSecond { get { return m_SamplesPerSecond; } }
		public int AverageBytesPerSecond { get { return m_AverageBytesPerSecond; } }
		public short BlockAlign { get { return m_BlockAlign; } }
		public short BitsPerSample { get { return m_BitsPerSample; } }
		public long StreamLength { get { return m_StreamLength; } }
		public long DataStart { get { return m_DataStart; } }
		public long DataLength { get { return m_DataLength; } }

		public RiffWaveReader(string fileName)
		{
			try 
			{
				// The file is opened read-only; parsing starts immediately, so a constructed
				// reader always has its format fields filled in.
				m_Stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				m_Reader = new BinaryReader(m_Stream);

				ParseWaveInfo();
			}
				// Clean up if the stuff we need doesn't exist.
			catch (RiffParserException)
			{
				Cleanup();
				throw;
			}
		}

		private void ParseWaveInfo()
		{
			try
			{
				// File must be type RIFF
				//------------------------
				string next4circ = Next4chars(m_Reader);

				if (next4circ != "RIFF")
					throw new RiffParserException("Not a RIFF file");

				// Skip the size of the entire RIFF chunk(s)
				Int32 RiffChunkSize = m_Reader.ReadInt32();	// = m_Stream.Length - 8 : not used.

				// File must be a WAVE type
				//-------------------------
				next4circ = Next4chars(m_Reader);

				if (next4circ != "WAVE")
					throw new RiffParserException("Not a WAVE type RIFF file");

				// Skip any chunks in the RIFF chunk if and until we find an 'fmt ' chunk.
				//------------------------------------------------------------------------
				while (Next4chars(m_Reader) != "fmt ")
				{
					int cbChunk = m_Reader.ReadInt32();

					for (int i = 0; i < cbChunk; i++) m_Reader.ReadByte();
				}

				// When we exit the while loop we've read the format chunk id.
				//-------------------------------------------------------------

				Int32 fmtChunkSize = m_Reader.ReadInt32();

				// 16 bytes is the size of the six format fields read next; a smaller chunk could
				// not contain them.
				if (fmtChunkSize < 16)
					throw new RiffParserException("fmt chunk length less than minimum 16 bytes");

				// When we exit fmt chunk stream position is at data chunk id.
				//-------------------------------------------------------------
				m_FormatTag			= (WaveFormatTag)m_Reader.ReadInt16();
				m_Channels			= m_Reader.ReadInt16();
				m_SamplesPerSecond	= m_Reader.ReadInt32();
				m_AverageBytesPerSecond = m_Reader.ReadInt32();
				m_BlockAlign		= m_Reader.ReadInt16();
				m_BitsPerSample		= m_Reader.ReadInt16();

				// Skip any remained of fmt chunk after BitsPerSample parameter.
				//--------------------------------------------------------------
				for (int i = 16; i < fmtChunkSize; i++)		// start at 16 to account for the 16 bytes of format fields read above.
					m_Reader.ReadByte();

				// Find the data chunk if we can.
				//--------------------------------
				while (m_Stream.Position < m_Stream.Length && Next4chars(m_Reader) != "data")
				{
					int cbChunk = m_Reader.ReadInt32();

					m_Stream.Position += cbChunk + (cbChunk & 1);	// chunk bodies are padded to an even length
				}

				// Reaching the end means no "data" id was seen within the stream.
				if (m_Stream.Position >= m_Stream.Length)
					throw new RiffParserException("data chunk not found");

				m_DataLength = m_Reader.ReadInt32();	// Not guaranteed, but normal conditions
				// After the size field, the position is at the first sample byte.
				m_DataStart = m_Stream.Position;		// Points at the byte following DWORD size value, i.e., s = PCM Frames address
				m_StreamLength = m_Stream.Length;
			}
			catch (RiffParserException)
			{
				// The box appears before the exception reaches the caller, so the user is notified
				// even when the caller handles the error.
				MessageBox.Show("File is not a valid Managed DirectSound RIFF file:\n Please select another.");
				throw;
			}
		}

		// The RIFF spec suggests that RIFF section type is four characters.  We take
		// the encoding from returned array of bytes to characters.

		private string Next4chars(BinaryReader reader)
		{
			byte[] buf = new byte[4];

			reader.Read(buf, 0, buf.Length);

			return Encoding.ASCII.GetString(buf, 0, buf.Length);
		}

		// GetPCM16DataFrames assumes the format managed by this RiffWaveReader object is known
		// to be 16-bit pcm.  It is not possible to tell from here--the C# programmer is responsible
		// for ensuring it before calling.
		//
		// Returns the number of PCM Frames acquired in the passed buffer.  If less than buffer
		// length, the buffer was zero filled past the number I returned.

		public int GetPCM16DataFrames(ref Pcm16Frame[] frameBuf, long blockStartIndex, int numFrames)
		{
			if (m_Reader == null)
				throw new InvalidOperationException("RiffWaveReader.GetPCM16DataFrames() called while object not readable.");

			// Seeks on every call, so callers can read blocks in any order.
			m_Reader.BaseStream.Position = m_DataStart + (blockStartIndex * m_BlockAlign);

			// How many total frames are there
			long totalFrames = m_DataLength / m_BlockAlign;
			// How many to read-- full request or exhaust file.
			long framesToRead = totalFrames - blockStartIndex;
			int frmCtr;

			// Example: 1000 total frames, start 990, request 64. framesToRead is 10, so 10 frames
			// are read, 54 slots are zeroed and the method returns 10.
			if (framesToRead >= numFrames)
			{
				for (frmCtr = 0; frmCtr < numFrames; frmCtr++)
				{
					frameBuf[frmCtr].Lch = m_Reader.ReadInt16();
					frameBuf[frmCtr].Rch = m_Reader.ReadInt16();
				}

				return numFrames;
			}
			else
			{
				// Exhaust the file
				for (frmCtr = 0; frmCtr < framesToRead; frmCtr++)
				{
					frameBuf[frmCtr].Lch = m_Reader.ReadInt16();
					frameBuf[frmCtr].Rch = m_Reader.ReadInt16();
				}

				// Fill remainder of caller's buffer with zeroes.
				for (; frmCtr < numFrames; frmCtr++)
				{
					frameBuf[frmCtr].Lch = 0;
					frameBuf[frmCtr].Rch = 0;
				}

				return (int)framesToRead;
			}
		}


		// B. This one is used in streaming mode where format is read from file but where
		// we don't know enough about it to specify the exact frame type (when format is
		// 8- or 16-bit PCM, or where file is probably 8-bit mono or stereo, 16-bit mono or stereo, 
		// but where frame interpretation might be revealed to change for a particular file.

		public int GetDataBytes(ref byte[] dataBuf, long blockStartIndex, int numBytes)
		{
			if (m_Reader == null)
				throw new InvalidOperationException("RIFFWaveManager.GetPCM16DataFrames() called while object not readable.");

			m_Reader.BaseStream.Position = m_DataStart + blockStartIndex;

			long bytesRemaining = m_DataLength - blockStartIndex;
			int bytesRead;

			// When the request exceeds the remaining data, only the remaining bytes are read and
			// the rest of the caller's buffer is zeroed. The return value counts the bytes
			// actually read.
			if (bytesRemaining > numBytes)
			{
				bytesRead = m_Reader.Read(dataBuf, 0, numBytes);
			}
			else
			{
				bytesRead = m_Reader.Read(dataBuf, 0, (int)bytesRemaining);

				// Fill remainder of caller's buffer with zeroes.
				for (int i = bytesRead; i < numBytes; i++)
					dataBuf[i] = 0;
			}

			return bytesRead;
		}


		// The following methods are supplied to behave as IDisposable methods: the
		// methods are identical, but a wrapper Close() exists to match .NET and
		// other CS conventions better.

		public override void Close()
		{
			Dispose();
		}

		// As implemented here, Cleanup() can be called repeatedly if client programmer neglects
		// to Close explicitly.

		protected override void Cleanup()
		{
			// The finally block makes sure the base stream is released even if closing the reader
			// throws.
			try
			{
				if (m_Reader != null)
				{
					m_Reader.Close();
					m_Reader = null;
				}
			}
			finally
			{
				base.Cleanup();
			}
		}

		private BinaryReader m_Reader;
	}

	// RiffWaveWriter
	//=======================================================================================


	public sealed class RiffWaveWriter : RiffWaveManager
	{
		public WaveFormatTag FormatTag { get { return m_FormatTag; } set { m_FormatTag = value; } }
		public short Channels { get { return m_Channels; } set { m_Channels = value; } }
		public int SamplesPerSecond { get { return m_SamplesPerSecond; } set { m_SamplesPerSecond = value; } }
		public int AverageBytesPerSecond { get { return m_AverageBytesPerSecond; } set { m_AverageBytesPerSecond = value; } }
		public short BlockAlign { get { return m_BlockAlign; } set { m_BlockAlign = value; } }
		public short BitsPerSample { get { return m_BitsPerSample; } set { m_BitsPerSample = value; } }
		public long StreamLength { get { return m_StreamLength; } set { m_StreamLength = value; } }
		public long DataStart { get { return m_DataStart; } set { m_DataStart = value; } }
		public long DataLength { get { return m_DataLength; } set { m_DataLength = value; } }


		public RiffWaveWriter(string fileName)
		{
			try 
			{
				// Create truncates an existing file. ReadWrite access allows WriteFinal to seek
				// back and patch the size fields.
				m_Stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
			}
			catch (Exception e)
			{
				MessageBox.Show("RiffWaveWriter(string fileName) failed: " + e);
				Cleanup();
				// The format fields are reset before the exception is rethrown from the
				// constructor.
				ZeroAllInfo();		// Must be 'strictly assigned'.
				throw;
			}
		}

		private void ZeroAllInfo()
		{
			m_AverageBytesPerSecond = 0;
			m_BitsPerSample			= 0;
			m_BlockAlign			= 0;
			m_Channels				= 0;
			m_DataLength			= 0;
			m_DataStart				= 0;
			m_FormatTag				= WaveFormatTag.None;
			m_SamplesPerSecond		= 0;
			m_StreamLength			= 0;
		}

		public void SetCD16Info()
		{
			m_FormatTag = WaveFormatTag.Pcm;
			m_Channels = 2;
			m_SamplesPerSecond = 44100;
			// 44100 samples per second * 2 channels * 2 bytes = 176400 bytes per second.
			m_AverageBytesPerSecond = 44100 * 2 * (16 / 8);	// 176400
			// Two channels * 2 bytes = 4 bytes per frame, which matches the Pcm16Frame layout
			// written by WritePCM16DataFrames.
			m_BlockAlign = 2 * 16/8;
			m_BitsPerSample = 16;
		}


		// A. This one is used when we are told exactly what format the data file is.
		public void WriteHeader()
		{
			m_Writer = new BinaryWriter(m_Stream);

			// Write RIFF header preface
			//--------------------------
			m_Writer.Write(EncodeChars("RIFF"));

			// The size of the entire file chunks to follow.  Note: expected to set this 
			// size explicitly when client code calls WriteFinal on the object; hence the
			// call to calculate chunk sizes 'offline' and fill field accessor with the 
			// correct value at that time.

			int cbRiff = 0;
			// Placeholder for the RIFF size at offset 4; WriteFinal replaces it.
			m_Writer.Write(cbRiff);

			m_Writer.Write(EncodeChars("WAVE"));

			// Write the information for the fmt chunk
			//-----------------------------------------
			m_Writer.Write(EncodeChars("fmt "));

			// A 16-byte fmt body with no extension keeps the data size field at offset 40.
			cbRiff = 16;
			m_Writer.Write(cbRiff);

			m_Writer.Write((short)m_FormatTag);
			m_Writer.Write(m_Channels);
			m_Writer.Write(m_SamplesPerSecond);
			m_Writer.Write(m_AverageBytesPerSecond);
			m_Writer.Write(m_BlockAlign);
			m_Writer.Write(m_BitsPerSample);

			// Write the beginning of the data chunk.
			//---------------------------------------

			// ChunkID = "data"
			m_Writer.Write(EncodeChars("data"));

			// Set space for the chunk size to add when finalizing
			cbRiff = 0;
			// Placeholder for the data size at offset 40: 12 bytes of RIFF header + 8 of fmt
			// header + 16 of fmt body + 4 for "data".
			m_Writer.Write(cbRiff);

			// Set data chunk length.
			m_DataLength = 0;
		}

		// Convert char string as System.String to byte array.

		private byte[] EncodeChars(string s)
		{
			// The array returned by GetBytes replaces the buffer allocated here; each ASCII
			// character becomes one byte.
			byte[] bytes = new byte[s.Length];

			bytes = Encoding.ASCII.GetBytes(s);

			return bytes;
		}

		// Caller provides buffers containing data block of frame-quantized PCM16 frames.
		// We deal only with logically stereo but may deal with (lch) and (rch) for forseeable
		// mono if we opt to go that route.

		public void WritePCM16DataFrames(Pcm16Frame[] buf)
		{
			for (int i = 0; i < buf.Length; i++)
			{
				m_Writer.Write(buf[i].Lch);
				m_Writer.Write(buf[i].Rch);
			}

			// Converted into bytes and added to datalength
			// Stream member incremented automagically.
			m_DataLength += buf.Length * m_BlockAlign;
		}

		// Fill in info not know until we've reached the end of data chunk.

		public void WriteFinal()
		{
			int totalRiffSize = (int)m_Writer.BaseStream.Length;

			// Replace the chunk size in the initial RIFF chunk
			m_Writer.BaseStream.Position = 4;
			m_Writer.Write(totalRiffSize - 8);

			m_Writer.BaseStream.Position = 40;
			m_Writer.Write((int)m_DataLength);

		}


		// The following methods are supplied to behave as IDisposable methods: the
		// methods are identical, but a wrapper Close() exists to match .NET and
		// other CS conventions better.

		public override void Close()
		{
			Dispose();
		}

		protected override void Cleanup()
		{
			try
			{
				if (m_Writer != null)
				{
					// Flush pushes buffered bytes to the stream before it is closed; m_Writer is
					// not set to null here.
					m_Writer.Flush();
					m_Writer.Close();
				}
			}
			finally
			{
				base.Cleanup();
			}
		}

		private BinaryWriter m_Writer = null;
	}
}
