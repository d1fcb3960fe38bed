/*
 * Works out at construction which edition the program runs as and the names that go with it. The
 * edition number and version text come from Setting.Ini in the program's base directory. The
 * database name and title for that edition come from IxdeViaVersion. The results stay in public
 * fields.
 */
namespace GarviTro.VersionManager
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using QuaviNex.Common;

    public class VersionManage
	{
		public SoftVersionType CurrentSoftVersion;

		public string CurrentSoftTitle;

		public string CurrentDBName;

		public string CurrentVersion;

		private string appPath;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VersionManage()
		{
			this.CurrentSoftTitle = "";
			this.CurrentDBName = "";
			this.CurrentVersion = "";
			this.appPath = AppDomain.CurrentDomain.BaseDirectory;
			try
			{
				if (!string.IsNullOrEmpty(this.CurrentDBName))
				{
					return;
				}
				// The edition must be read first, because the database name and title are both
				// derived from it.
				this.CurrentSoftVersion = this.getSoftType();
				this.CurrentDBName = this.getSoftDBName(this.CurrentSoftVersion);
				this.CurrentSoftTitle = this.getSoftTitle(this.CurrentSoftVersion);
				this.CurrentVersion = this.getSoftVersion();
			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private SoftVersionType getSoftType()
		{
			string str = (new IniFileManager(Path.Combine(this.appPath, "Setting.Ini"))).iniReadValue("AppContext", "SoftType");
			// Missing or non-numeric SoftType makes TryParse set num to 0, and the floor below
			// raises that to 12; "7" also becomes 12. A larger number with no enum member is still
			// cast, and the lookups then use their default branches.
			int num = 12;
			int.TryParse(str, out num);
			if (num < 12)
			{
				num = 12;
			}
			return (SoftVersionType)num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string getSoftVersion()
		{
			return (new IniFileManager(Path.Combine(this.appPath, "Setting.Ini"))).iniReadValue("AppContext", "Version");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string getSoftTitle(SoftVersionType softVersionType)
		{
			return IxdeViaVersion.getCurrentSoftVersionTypeName(softVersionType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string getSoftDBName(SoftVersionType softVersionType)
		{
			return IxdeViaVersion.getCurrentVersionDBName(softVersionType);
		}

		/// <summary>
		/// Whether the edition's sold function modules include the report. No edition of this build
		/// lists any, so every report behind this gate stays closed.
		/// </summary>
		public bool ConditionReportFormExistsByFuncModconditon(string reportKey)
		{
			return false;
		}
	}
}
