//======================================================================
// NameSpace:	GalroRel.Riff
// Class:		RiffParserException
// Purpose:
//	Thrown by RiffWaveReader when a file is not a RIFF/WAVE file or lacks
// the chunks it needs ('fmt ', 'data').
//
using System;

namespace GalroRel.Riff
{
	public class RiffParserException : Exception
	{
		public RiffParserException(string message) : base(message) {}
	}
}
