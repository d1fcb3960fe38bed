/*
 * Holds eight text values as a plain data object. Each lowercase public property reads and writes
 * its own private string field and does nothing else. No setter checks, trims or converts its
 * value, so null or empty strings are stored as given, and values such as sitesnum and time stay
 * unparsed text. The properties raise no change notification, so a bound view will not refresh
 * when they change.
 */
using System.Runtime.CompilerServices;

namespace VeltaVia.Models.Model
{
	public partial class ClientVersionModel
	{
		/// <summary>
		/// Backing store for ver. It stays null until something sets it, because no field in the
		/// class has an initialiser.
		/// </summary>
		private string version;

		private string dogId;

		private string versionId;

		private string sitesNumber;

		private string timeText;

		private string logText;

		private string updateZipFilesText;

		private string ignoreVersionText;

		public string ver
		{
			// NoInlining stops the JIT from inlining this accessor, so each get and set stays a
			// real call. Every accessor in the class carries the same attribute.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return version;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				version = value;
			}
		}

		public string dogid
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return dogId;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				dogId = value;
			}
		}

		public string verid
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return versionId;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				versionId = value;
			}
		}

		/// <summary>
		/// Exposed as a string rather than a number, so callers must parse it themselves and handle
		/// null or non-numeric text.
		/// </summary>
		public string sitesnum
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return sitesNumber;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				sitesNumber = value;
			}
		}

		public string time
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return timeText;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				timeText = value;
			}
		}

		public string log
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return logText;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				logText = value;
			}
		}

		public string updateZipFiles
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return updateZipFilesText;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				updateZipFilesText = value;
			}
		}

		public string ignoreversion
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return ignoreVersionText;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				ignoreVersionText = value;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClientVersionModel()
		{
			// No field has an initialiser, so any value a property returns right after
			// construction comes from this call or from a later setter.
			v53Uaq8pOI3dm5EnxN(this);
		}
	}
}
