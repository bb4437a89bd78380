using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace FrmCfg.Tests
{
	public class InstallerFrmTests
	{
		[Fact]
		public void InstallUtilAddsTheCodeGroupToTheMachinePolicy()
		{
			string cfg = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			string home = Path.Combine(cfg, "home");
			Directory.CreateDirectory(Path.Combine(home, ".config", "mono"));
			Run("cp", "-r /etc/mono " + cfg, cfg, cfg, home);
			string machinePolicy = Path.Combine(cfg, "mono", "4.5", "security.config");
			string standIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "security.config");
			File.Copy(standIn, Path.Combine(cfg, "mono", "4.5", "enterprisesec.config"), true);
			File.Copy(standIn, machinePolicy, true);
			File.Copy(standIn, Path.Combine(home, ".config", "mono", "security.config"), true);
			string exe = typeof(Form1).Assembly.Location;

			Run("mono", "/usr/lib/mono/4.5/installutil.exe " + Path.GetFileName(exe), Path.GetDirectoryName(exe), cfg, home);

			XmlDocument saved = new XmlDocument();
			saved.Load(machinePolicy);
			XmlElement group = (XmlElement)saved.SelectSingleNode("//CodeGroup[@Name='Code Group for WinForm Programmatic']");
			Assert.NotNull(group);
			string key = string.Concat(typeof(Form1).Assembly.GetName().GetPublicKey().Select(b => b.ToString("X2")));
			Assert.Equal(key, group.SelectSingleNode("IMembershipCondition/@PublicKeyBlob").Value);
			XmlNodeList permissions = group.SelectNodes("PermissionSet[@Name='WinForm Permission Set']/IPermission");
			Assert.Equal(new[] { "SecurityPermission", "UIPermission", "FileDialogPermission", "FileIOPermission" },
				permissions.Cast<XmlElement>().Select(p => p.GetAttribute("class").Split(',')[0].Split('.').Last()));
			Directory.Delete(cfg, true);
		}

		static void Run(string file, string arguments, string directory, string cfg, string home)
		{
			ProcessStartInfo start = new ProcessStartInfo(file, arguments) { WorkingDirectory = directory, UseShellExecute = false };
			start.EnvironmentVariables["MONO_CFG_DIR"] = cfg;
			start.EnvironmentVariables["HOME"] = home;
			using (Process process = Process.Start(start))
			{
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
			}
		}
	}
}
