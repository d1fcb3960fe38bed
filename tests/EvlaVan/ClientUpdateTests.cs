using System;
using System.IO;
using EvlaVan.Common;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Zenraren.Tests.EvlaVan
{
	// A client update (updater -updatetype::1) against the local-service stand-in that
	// tests/services.sh starts on 127.0.0.1:18064, serving version 5.0.10.1 from EvlaVanServer.
	// The steps are ClientUpdate's own calls: checkServer, downloadZip, unZip and the version
	// written after the files are moved.
	[Collection("EvlaVan version.ini")]
	public class ClientUpdateTests : IDisposable
	{
		private readonly string appPath = AppDomain.CurrentDomain.BaseDirectory;
		private readonly string serverFolder;
		private readonly string downloadFilePath;

		public ClientUpdateTests()
		{
			serverFolder = Path.Combine(appPath, "EvlaVanServer");
			downloadFilePath = Path.Combine(appPath, "ZenrarenUpdateFiles");
			Dispose();
		}

		public void Dispose()
		{
			File.Delete(Path.Combine(appPath, "version.ini"));
			foreach (string dir in new[] { serverFolder, downloadFilePath })
			{
				if (Directory.Exists(dir))
					Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void ClientUpdate_DownloadsAndUnzipsTheServersVersion()
		{
			// The server's package: more than one transfer piece of a file that does not compress.
			byte[] content = new byte[20000];
			new Random(7).NextBytes(content);
			string source = Path.Combine(serverFolder, "src");
			Directory.CreateDirectory(Path.Combine(source, "Update_All_Files", "Resources"));
			File.WriteAllBytes(Path.Combine(source, "Update_All_Files", "Resources", "pos.dat"), content);
			new FastZip().CreateZip(Path.Combine(serverFolder, "5.0.10.1.zip"), source, true, null);
			File.WriteAllText(Path.Combine(appPath, "version.ini"), "[Info]\r\nver=5.0.9.3\r\nverid=12\r\n");

			// checkServer: verid 12 talks to the local service at the -url argument VeltaVia's App
			// hands over, read as the updater's App reads it (lowercased, split at "::").
			var clientVersionModel = VersionHelper.GetClientVersionModel();
			string svrUrl = "-url::http://127.0.0.1:18064/DataService".ToLower().Split(new[] { "::" }, StringSplitOptions.RemoveEmptyEntries)[1];
			Assert.True(DataServerHelper.ConnectServer(svrUrl));
			string svrVersion = DataServerHelper.ILocalServer.GetSvrClientVersion();
			Assert.Equal("5.0.10.1", svrVersion);
			Assert.NotEqual(clientVersionModel.ver, svrVersion);

			// downloadZip
			Directory.CreateDirectory(downloadFilePath);
			string newFile = Path.Combine(downloadFilePath, svrVersion + ".zip");
			FileStream fs = new FileStream(newFile, FileMode.Create);
			long svrFileSize = 0;
			long clientFileSize = 0;
			do
			{
				byte[] dataBytes = DataServerHelper.ILocalServer.TransferFileByte(out svrFileSize, clientFileSize);
				fs.Seek(clientFileSize, SeekOrigin.Begin);
				fs.Write(dataBytes, 0, dataBytes.Length);
				clientFileSize = clientFileSize + dataBytes.Length;
			} while (clientFileSize < svrFileSize);
			fs.Close();

			// unZip
			string resmsg = null;
			string unZipPath = null;
			SharpZipHelper.UnZip(newFile, Path.Combine(downloadFilePath, "UpdateFiles"), (res, path) => { resmsg = res; unZipPath = path; }, true);
			Assert.Equal("ok", resmsg);
			Assert.Equal(content, File.ReadAllBytes(Path.Combine(unZipPath, "Update_All_Files", "Resources", "pos.dat")));

			VersionHelper.WriteIniFile("Info", "ver", svrVersion);
			Assert.Equal(svrVersion, VersionHelper.GetClientVersionModel().ver);
		}
	}
}
