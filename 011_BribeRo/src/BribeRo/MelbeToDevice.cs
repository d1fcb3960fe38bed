/*
 * Declares two void delegates: one takes an id, two ports and an IP string, the other takes two
 * strings.
 */
using System;

namespace BribeRo
{
	namespace MelbeToDevice
	{
		public delegate void PGEventHandler(int id, int port, int equport, String ip);
		public delegate void InfoEventHandler(String Msg, String send);
	}
}
