// Stands in for the iFlytek MSP speech cloud library (msc.dll), which voicerec calls for its login
// and for speech synthesis. The cloud is not here: the login is accepted locally, and a synthesis
// session makes 16-bit mono PCM at the session's sample_rate, one short tone per character of the
// text, so the urge-clock voice can be built, stored and sent to a terminal.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace msc
{
	public static class Msc
	{
		private class Session
		{
			public int SampleRate = 16000;
			public byte[] Audio;
			public bool Fetched;
			public IntPtr Buffer = IntPtr.Zero;
		}

		private static readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
		private static int lastId;
		private static bool loggedIn;

		public static int MSPLogin(string usr, string pwd, string parameters)
		{
			loggedIn = true;
			return 0;
		}

		public static int MSPLogout()
		{
			loggedIn = false;
			return 0;
		}

		// Returns the session id as an ANSI string pointer; ret[0] is 0 on success.
		public static IntPtr QTTSSessionBegin(string parameters, int[] ret)
		{
			if (!loggedIn)
			{
				ret[0] = -1;
				return IntPtr.Zero;
			}
			Session s = new Session();
			Match m = Regex.Match(parameters ?? "", @"sample_rate\s*=\s*(\d+)");
			if (m.Success) s.SampleRate = int.Parse(m.Groups[1].Value);
			string id;
			lock (sessions)
			{
				lastId++;
				id = "tts" + lastId;
				sessions[id] = s;
			}
			ret[0] = 0;
			return Marshal.StringToHGlobalAnsi(id);
		}

		public static int QTTSTextPut(string sessionID, string textString, int textLen, string parameters)
		{
			Session s;
			lock (sessions)
			{
				if (!sessions.TryGetValue(sessionID ?? "", out s)) return -1;
			}
			if (string.IsNullOrEmpty(textString)) return -1;
			int tone = s.SampleRate * 15 / 100, gap = s.SampleRate / 20;
			byte[] pcm = new byte[textString.Length * (tone + gap) * 2];
			int p = 0;
			foreach (char c in textString)
			{
				double freq = 400 + (c % 8) * 60;
				for (int i = 0; i < tone; i++)
				{
					short v = (short)(8000 * Math.Sin(2 * Math.PI * freq * i / s.SampleRate));
					pcm[p++] = (byte)(v & 0xFF);
					pcm[p++] = (byte)((v >> 8) & 0xFF);
				}
				p += gap * 2;
			}
			s.Audio = pcm;
			return 0;
		}

		// Hands the whole audio over in one piece; synthStatus[0] becomes 2 (done).
		public static IntPtr QTTSAudioGet(string sessionID, long[] audioLen, int[] synthStatus, int[] ret)
		{
			Session s;
			lock (sessions)
			{
				if (!sessions.TryGetValue(sessionID ?? "", out s))
				{
					ret[0] = -1;
					return IntPtr.Zero;
				}
			}
			ret[0] = 0;
			synthStatus[0] = 2;
			if (s.Audio == null || s.Fetched)
			{
				audioLen[0] = 0;
				return IntPtr.Zero;
			}
			s.Fetched = true;
			s.Buffer = Marshal.AllocHGlobal(s.Audio.Length);
			Marshal.Copy(s.Audio, 0, s.Buffer, s.Audio.Length);
			audioLen[0] = s.Audio.Length;
			return s.Buffer;
		}

		public static int QTTSSessionEnd(string sessionID, string hints)
		{
			Session s;
			lock (sessions)
			{
				if (!sessions.TryGetValue(sessionID ?? "", out s)) return -1;
				sessions.Remove(sessionID);
			}
			if (s.Buffer != IntPtr.Zero) Marshal.FreeHGlobal(s.Buffer);
			return 0;
		}
	}
}
