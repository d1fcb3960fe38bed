using System;
using System.IO;
using System.Text;
using GalroRel.Riff;
using Xunit;

namespace Zenraren.Tests.GalroRel
{
	public class RiffWaveTests : IDisposable
	{
		private readonly string path = Path.Combine(Path.GetTempPath(), "galrorel_" + Guid.NewGuid().ToString("N") + ".wav");

		public void Dispose()
		{
			File.Delete(path);
		}

		// 16-bit stereo PCM at 8000 Hz; extra chunks and fmt bytes are put in when asked.
		private void WriteWav(short[] samples, bool listBeforeFmt, int fmtExtra, byte[] beforeData = null)
		{
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				w.Write(Encoding.ASCII.GetBytes("RIFF"));
				w.Write(0);
				w.Write(Encoding.ASCII.GetBytes("WAVE"));
				if (listBeforeFmt)
				{
					w.Write(Encoding.ASCII.GetBytes("LIST"));
					w.Write(6);
					w.Write(Encoding.ASCII.GetBytes("INFOab"));
				}
				w.Write(Encoding.ASCII.GetBytes("fmt "));
				w.Write(16 + fmtExtra);
				w.Write((short)1);
				w.Write((short)2);
				w.Write(8000);
				w.Write(8000 * 4);
				w.Write((short)4);
				w.Write((short)16);
				w.Write(new byte[fmtExtra]);
				if (beforeData != null) w.Write(beforeData);
				w.Write(Encoding.ASCII.GetBytes("data"));
				w.Write(samples.Length * 2);
				foreach (short s in samples) w.Write(s);
				w.Seek(4, SeekOrigin.Begin);
				w.Write((int)w.BaseStream.Length - 8);
			}
		}

		[Fact]
		public void ReaderParsesFormatAndFrames()
		{
			WriteWav(new short[] { 1, -1, 300, -300, 32767, -32768 }, false, 0);

			using (RiffWaveReader r = new RiffWaveReader(path))
			{
				Assert.Equal(WaveFormatTag.Pcm, r.FormatTag);
				Assert.Equal(2, r.Channels);
				Assert.Equal(8000, r.SamplesPerSecond);
				Assert.Equal(4, r.BlockAlign);
				Assert.Equal(16, r.BitsPerSample);
				Assert.Equal(44, r.DataStart);
				Assert.Equal(12, r.DataLength);
				Assert.Equal(16, r.GetMDXWaveFormat().BitsPerSample);

				Pcm16Frame[] frames = new Pcm16Frame[4];
				Assert.Equal(2, r.GetPCM16DataFrames(ref frames, 1, 4));
				Assert.Equal(300, frames[0].Lch);
				Assert.Equal(-300, frames[0].Rch);
				Assert.Equal(-32768, frames[1].Rch);
				Assert.Equal(0, frames[2].Lch);
			}
		}

		[Fact]
		public void ReaderSkipsChunksBeforeFmtAndFmtExtension()
		{
			WriteWav(new short[] { 5, 6 }, true, 2);

			using (RiffWaveReader r = new RiffWaveReader(path))
			{
				Assert.Equal(8000 * 4, r.AverageBytesPerSecond);
				Assert.Equal(12 + 14 + 26 + 8, r.DataStart);
				byte[] data = new byte[4];
				Assert.Equal(4, r.GetDataBytes(ref data, 0, 4));
				Assert.Equal(new byte[] { 5, 0, 6, 0 }, data);
			}
		}

		// An odd-sized chunk between fmt and data whose body holds the text "data": the reader
		// skips the body and its pad byte and finds the real data chunk.
		[Fact]
		public void ReaderSkipsChunkBodiesBeforeData()
		{
			byte[] junk = Encoding.ASCII.GetBytes("junk\x07\0\0\0data\x02\0\0\0");
			WriteWav(new short[] { 5, 6 }, false, 0, junk);

			using (RiffWaveReader r = new RiffWaveReader(path))
			{
				Assert.Equal(12 + 24 + 16 + 8, r.DataStart);
				Assert.Equal(4, r.DataLength);
				byte[] data = new byte[4];
				Assert.Equal(4, r.GetDataBytes(ref data, 0, 4));
				Assert.Equal(new byte[] { 5, 0, 6, 0 }, data);
			}
		}

		[Fact]
		public void WriterOutputReadsBack()
		{
			using (RiffWaveWriter w = new RiffWaveWriter(path))
			{
				w.SetCD16Info();
				w.WriteHeader();
				w.WritePCM16DataFrames(new[] { new Pcm16Frame { Lch = 7, Rch = -7 }, new Pcm16Frame { Lch = 9, Rch = -9 } });
				w.WriteFinal();
			}

			using (RiffWaveReader r = new RiffWaveReader(path))
			{
				Assert.Equal(44100, r.SamplesPerSecond);
				Assert.Equal(8, r.DataLength);
				Assert.Equal(r.StreamLength, r.DataStart + r.DataLength);
				Pcm16Frame[] frames = new Pcm16Frame[2];
				Assert.Equal(2, r.GetPCM16DataFrames(ref frames, 0, 2));
				Assert.Equal(-9, frames[1].Rch);
			}
		}
	}
}
