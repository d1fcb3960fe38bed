using System;
using System.IO;
using EvlaVan.Common;
using Xunit;

namespace Zenraren.Tests.EvlaVan
{
	// VersionHelper keeps version.ini in the application folder (here the test folder).
	[Collection("EvlaVan version.ini")]
	public class VersionHelperTests : IDisposable
	{
		private readonly string iniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "version.ini");

		public VersionHelperTests()
		{
			File.Delete(iniPath);
		}

		public void Dispose()
		{
			File.Delete(iniPath);
		}

		// ServerUpdate offers the update only when the server's newest version is the higher one;
		// parts compare as numbers.
		[Fact]
		public void CompareVersion_UpdatesOnlyToAHigherVersion()
		{
			Assert.True(VersionHelper.CompareVersion("5.0.10.1", "5.0.9.3"));
			Assert.False(VersionHelper.CompareVersion("5.0.9.3", "5.0.10.1"));
		}

		// The server's version equal to the client's asks for no update.
		[Fact]
		public void CompareVersion_EqualVersionMeansNoUpdate()
		{
			Assert.False(VersionHelper.CompareVersion("5.0.9.3", "5.0.9.3"));
		}

		[Fact]
		public void CompareVersion_EmptyVersionMeansNoUpdate()
		{
			Assert.False(VersionHelper.CompareVersion("", "5.0.9.3"));
		}

		[Fact]
		public void CompareVersion_MalformedVersionThrows()
		{
			Assert.ThrowsAny<Exception>(() => VersionHelper.CompareVersion("5.a", "5.0.9.3"));
		}

		// Skipping a version (cbxIgnore_Checked) writes it as ignoreversion; the next check reads it
		// back with the client's own version and finds that version ignored.
		[Fact]
		public void IgnoredVersion_IsReadBackByTheNextCheck()
		{
			File.WriteAllText(iniPath, "[Info]\r\nver=5.0.9.3\r\nverid=12\r\n");

			VersionHelper.WriteIniFile("Other", "ignoreversion", "5.0.10.1");

			var model = VersionHelper.GetClientVersionModel();
			Assert.Equal("5.0.9.3", model.ver);
			Assert.Equal("12", model.verid);
			Assert.Equal("5.0.10.1", model.ignoreversion);
		}
	}
}
