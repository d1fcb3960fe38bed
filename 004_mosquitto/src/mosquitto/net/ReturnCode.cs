using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace mosquitto.net
{
	/// <summary>
	/// Mosquitto Return code
	/// </summary>
	public class ReturnCode
	{
		public ReturnCode(int id)
		{
			// Any int is cast unchecked, so a value outside Code is kept as it is.
			Value = (Code) id;
		}
			
		public ReturnCode(Code id)
		{
			Value = id;
		}

        /// <summary>
        /// Public enumerations
        /// </summary>
		public enum Code
		{
			[Description("Success")]
			Success = 0,
			[Description("No memory")]
			NoMemory = 1,
			[Description("Protocol error")]
			ProtocolError = 2,
			[Description("Invalid")]
			InvalidError = 3,
			[Description("No connection")]
			NoConnection = 4,
			[Description("Connection Refused")]
			ConnectionRefused = 5,
			[Description("Not found")]
			NotFound = 6,
			[Description("Connection Lost")]
			ConnectionLost = 7,
			[Description("SSL Error")]
			SslError = 8,
			[Description("Payload size")]
			PayloadSize = 9,
			[Description("Not supported")]
			NotSupported = 10,
			[Description("Authorization failed")]
			Authorization = 11,
			[Description("ACL Denied")]
			AclDenied = 12,
			[Description("Unknown error")]
			Unknown = 13,
			[Description("Check the errno code")]
			ErrorNo = 14,
		}

	    /// <summary>
	    /// When ReturnCode Value = ErrorNo, this boolean will be true
	    /// </summary>
		public bool LastError { get; private set; }
        /// <summary>
        /// When LastError = true, this get's the error description, else it's an empty string
        /// </summary>
        public string LastErrorDescription { get; set; }

	    private Code _code;

        public Code Value
        {
            get { return _code; }
            private set
            {
                _code = value;

                // Every assignment resets both error fields, so they always describe the current
                // value only.
                LastError = false;
                LastErrorDescription = "";

                if (value == Code.ErrorNo)
                {
                    LastError = true;

                    // If reading or describing the error number fails, LastErrorDescription stays
                    // empty.
                    try
                    {
                        // errno is read while the code is being built, right after the native call
                        // that returned ErrorNo, so it reflects that call rather than a later one.
                        int errno = libmosquitto.mosquitto_errno();
                        LastErrorDescription = (new System.ComponentModel.Win32Exception(errno)).Message;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Converts an integer code to a ReturnCode
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
		public static implicit operator ReturnCode(int code)
		{
			return new ReturnCode(code);
		}

        /// <summary>
        /// Converts a Code value to a ReturnCode
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
		public static implicit operator ReturnCode(Code code)
		{
			return new ReturnCode(code);
		}

        /// <summary>
        /// Converts this type to the bool and returns the result
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
		public static implicit operator bool(ReturnCode code)
		{
			// Only Success converts to true, so a ReturnCode can be tested directly in an if.
			return code == Code.Success;
		}

        /// <summary>
        /// Returns true if the code's value equals the given number
        /// </summary>
        /// <param name="code"></param>
        /// <param name="c"></param>
        /// <returns></returns>
		public static bool operator ==(ReturnCode code, int c)
		{
			// A null ReturnCode is neither equal nor unequal to anything: both == and != return
			// false for it.
			if ((object)code != null)
			{
				return (int)code.Value == c;
			}

			return false;
		}

        /// <summary>
        /// Returns true if the code's value equals the given Code
        /// </summary>
        /// <param name="code"></param>
        /// <param name="c"></param>
        /// <returns></returns>
		public static bool operator ==(ReturnCode code, Code c)
		{
			if ((object)code != null)
			{
				return code.Value == c;
			}

			return false;
		}

        /// <summary>
        /// Returns true if the code's value differs from the given Code
        /// </summary>
        /// <param name="code"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool operator !=(ReturnCode code, Code c)
		{
			if ((object)code != null)
			{
				return !(code.Value == c);
			}

			return false;
		}

        /// <summary>
        /// Returns true if the code's value differs from the given number
        /// </summary>
        /// <param name="code"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool operator !=(ReturnCode code, int c)
		{
			if ((object)code != null)
			{
				return !((int)code.Value == c);
			}

			return false;
		}

        /// <summary>
        /// Will return Result code as a string. If the result is Code.ErrorNo, then use LastErrorDescription instead
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Equals(System.String)")]
		public override string ToString()
		{
		    // For ErrorNo, the system message for the error number is returned instead of the enum
		    // description.
		    if (LastError)
		    {
		        return LastErrorDescription;
		    }

		    return Value.Description();
		}

	    public override int GetHashCode()
	    {
	        return Value.GetHashCode();
	    }

	    /// <summary>
	    /// Equality and the hash code use only Value, so the errno fields play no part.
	    /// </summary>
	    public override bool Equals(object obj)
	    {
	        if (obj == null)
	            return false;

	        if (Object.ReferenceEquals(this, obj))
	            return true;

	        var code = obj as ReturnCode;
	        if (code == null)
	            return false;

	        return Value == code.Value;
	    }
	}
}
