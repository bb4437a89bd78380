/*
 * Runs the installer end to end against a private copy of Mono's configuration, with MONO_CFG_DIR
 * and HOME sending every child process to a temporary tree. Three policy levels there are seeded
 * from the security.config beside the test binaries. The test checks that constructing the
 * installer leaves the machine level alone, that installutil adds one code group keyed by the
 * assembly's public key, that a repeat install adds no duplicate, and that Uninstall removes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
			// cfg already exists, so cp creates cfg/mono, which is where machinePolicy points.
			Run("cp", "-r /etc/mono " + cfg, cfg, cfg, home);
			string machinePolicy = Path.Combine(cfg, "mono", "4.5", "security.config");
			// The third level sits under the temporary HOME, not the real one.
			string[] levels = { Path.Combine(cfg, "mono", "4.5", "enterprisesec.config"), machinePolicy, Path.Combine(home, ".config", "mono", "security.config") };
			foreach (string level in levels)
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "security.config"), level, true);
			string exe = typeof(Form1).Assembly.Location;
			string bin = Path.GetDirectoryName(exe);
			string install = "/usr/lib/mono/4.5/installutil.exe " + Path.GetFileName(exe);
			string shell = "-r:FrmCfg.exe -r:System.Configuration.Install -e ";
			// Snapshot of the machine level before any child process runs.
			string standIn = File.ReadAllText(machinePolicy);

			// Creating the installer alone changes no policy.
			Run("csharp", shell + "\"new FrmCfg.InstallerFrm();\"", bin, cfg, home);
			Assert.Equal(standIn, File.ReadAllText(machinePolicy));
			Run("mono", install, bin, cfg, home);

			XmlDocument saved = new XmlDocument();
			saved.Load(machinePolicy);
			XmlElement group = (XmlElement)saved.SelectSingleNode("//CodeGroup[@Name='Code Group for WinForm Programmatic']");
			Assert.NotNull(group);
			// The blob is matched as uppercase hex, two digits per byte.
			string key = string.Concat(typeof(Form1).Assembly.GetName().GetPublicKey().Select(b => b.ToString("X2")));
			Assert.Equal(key, group.SelectSingleNode("IMembershipCondition/@PublicKeyBlob").Value);
			XmlNodeList permissions = group.SelectNodes("PermissionSet[@Name='WinForm Permission Set']/IPermission");
			// Only short class names are compared, in order: the text before the first comma,
			// after its last dot.
			Assert.Equal(new[] { "SecurityPermission", "UIPermission", "FileDialogPermission", "FileIOPermission" },
				permissions.Cast<XmlElement>().Select(p => p.GetAttribute("class").Split(',')[0].Split('.').Last()));

			// Mono saves each level without the wrapper that it reads, so put it back before the next run.
			Rewrap(levels);
			Run("mono", install, bin, cfg, home);
			// Exactly one match shows that the second install did not add the group again.
			Assert.Single(Regex.Matches(File.ReadAllText(machinePolicy), "Code Group for WinForm Programmatic").Cast<Match>());
			// Mono's InstallUtil installs for /u too, so Uninstall is called from the C# shell.
			Rewrap(levels);
			Run("csharp", shell + "\"new FrmCfg.InstallerFrm().Uninstall(new System.Collections.Hashtable());\"", bin, cfg, home);
			Assert.DoesNotContain("Code Group for WinForm Programmatic", File.ReadAllText(machinePolicy));
			// Reached only when every step passed, since a failed Assert throws first.
			Directory.Delete(cfg, true);
		}

		/// <summary>
		/// Wraps each level's saved text in configuration, mscorlib, security and policy elements.
		/// </summary>
		static void Rewrap(string[] levels)
		{
			foreach (string level in levels)
				File.WriteAllText(level, "<configuration><mscorlib><security><policy>" + File.ReadAllText(level) + "</policy></security></mscorlib></configuration>");
		}

		static void Run(string file, string arguments, string directory, string cfg, string home)
		{
			// UseShellExecute must be false for EnvironmentVariables to apply, and the child
			// inherits the rest of this process's environment.
			ProcessStartInfo start = new ProcessStartInfo(file, arguments) { WorkingDirectory = directory, UseShellExecute = false };
			start.EnvironmentVariables["MONO_CFG_DIR"] = cfg;
			start.EnvironmentVariables["HOME"] = home;
			using (Process process = Process.Start(start))
			{
				// Waits with no timeout, so a hung child blocks the test.
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
			}
		}
	}
}
