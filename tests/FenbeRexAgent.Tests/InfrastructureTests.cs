/*
 * Tests the infrastructure classes inside the test process, plus one installer round trip through
 * Mono's installutil in a scratch copy. The logger and config tests use FenbeRexAgent.log and
 * AgentConfig.xml beside the test assemblies, because both classes locate their files beside their
 * own assembly. These tests delete or replace that log file, so they share state on disk.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using FenbeRex.SAInfrastructure.AgentConfiguration;
using FenbeRex.SAInfrastructure.UnmanagedInterface;
using Xunit;

namespace FenbeRexAgent.Tests
{
    public class InfrastructureTests
    {
        [Fact]
        public void InstallerDescribesTheServiceWithTheWorkerVersion()
        {
            using (AgentService otAgent = new AgentService())
            {
                // Install and uninstall must both exit with 0, since Run throws otherwise. The
                // using block deletes the scratch copy either way.
                otAgent.Run("mono", "/usr/lib/mono/4.5/installutil.exe FenbeRexAgent.exe");
                otAgent.Run("mono", "/usr/lib/mono/4.5/installutil.exe /u FenbeRexAgent.exe");
            }

            // As installutil does: create the installer that the agent's assembly marks to run.
            Type otType = typeof(RensaRel.FenbeRexSWInstaller).Assembly.GetTypes().Single(t => t.GetCustomAttribute<RunInstallerAttribute>()?.RunInstaller == true);
            // Single fails the test unless the installer holds exactly one ServiceInstaller.
            ServiceInstaller otInstaller = ((System.Configuration.Install.Installer)Activator.CreateInstance(otType)).Installers.OfType<ServiceInstaller>().Single();
            // The expected description takes its version from the worker assembly, not from the
            // agent.
            Version otWorkerVersion = AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenbeRexWorker.exe")).Version;

            Assert.Equal("FenbeRex Agent version " + otWorkerVersion, otInstaller.Description);
            Assert.Equal("FenbeRexAgent", otInstaller.ServiceName);
        }

        [Fact]
        public void LogLevelDropsLowerMessagesButNotPersistentOnes()
        {
            string szLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenbeRexAgent.log");
            File.Delete(szLog);

            Log4cplus.InitLogger();
            // WARN is index 2, so INFO at index 1 is dropped, while WARN and PERSISTENT are
            // written.
            Log4cplus.SetLogLevel("WARN");
            Log4cplus.INFO_LogMessage("below the level");
            Log4cplus.WARN_LogMessage("at the level");
            Log4cplus.Persistent_LogMessage("persistent");
            // After Close the writer is null, so the ERROR call below reaches the null-conditional
            // WriteLine and writes nothing.
            Log4cplus.Close();
            Log4cplus.ERROR_LogMessage("after close");

            string szText = File.ReadAllText(szLog);
            Assert.DoesNotContain("below the level", szText);
            // CallerMemberName supplies this test method's name, which LogMessage puts in
            // brackets.
            Assert.Contains("[LogLevelDropsLowerMessagesButNotPersistentOnes] at the level", szText);
            Assert.Contains("persistent", szText);
            Assert.DoesNotContain("after close", szText);
        }

        [Fact]
        public void ServiceInitFailsWhenTheLogCannotBeOpened()
        {
            string szLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenbeRexAgent.log");
            File.Delete(szLog);
            // A directory at the log's path keeps a file from being opened there. The test expects
            // Init to return false rather than throw.
            Directory.CreateDirectory(szLog);
            try
            {
                Assert.False(new RensaRel.FenbeRexSWService().Init());
            }
            finally
            {
                Directory.Delete(szLog);
            }
        }

        [Fact]
        public void GetPropertiesValueFailsOnAMissingSectionOrProperty()
        {
            AgentConfig otConfig = new AgentConfig();
            string szValue = null;

            // Depends on the AgentConfig.xml in the test output folder loading.
            Assert.True(otConfig.LoadConf().Success);
            Assert.False(ConfigurationHelper.GetPropertiesValue(otConfig, "NoSuchSection", "PatchManagementAgentInstallPath", ref szValue).Success);
            Assert.False(ConfigurationHelper.GetPropertiesValue(otConfig, "PatchManagementHandler", "NoSuchProperty", ref szValue).Success);
            // szValue is written only on success, so both failures leave it null.
            Assert.Null(szValue);
        }

        [Fact]
        public void KillProcessListFindingNoneSucceeds()
        {
            // No process has that name, so the loop kills nothing and the result stays true.
            Assert.True(ServiceControlNetInterface.KillProcessList(new[] { "NoSuchFenbeRexProcess" }));
        }
    }
}
