/*
 * Carries the fields of one message. ToAscii decodes a payload, turning bytes above 127 into
 * question marks.
 */
using System.Text;

namespace mosquitto.net
{
	public struct Message
	{
		public ushort Mid;
		public byte[] Payload;
		public Qos Qos;
		public bool Retain;
		public string Topic;

		public static string ToAscii(byte[] payload)
		{
			return Encoding.ASCII.GetString(payload);
		}
	}
}
