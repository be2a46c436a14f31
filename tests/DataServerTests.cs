/*
 * Tests the data server's manager tree built from plug-ins, its project list with its events, and
 * its error codes, all through the shared TestData server. Each project test makes its file in a
 * new folder. The list-event tests attach a handler only around the one call they watch and remove
 * it afterwards, so later tests do not feed it.
 */
using System.IO;
using GenTool_CsDataServerBase.Events;
using GenTool_CsDataServerBase.Impl;
using Xunit;

namespace GenTool_CsDataServerBase.Tests
{
    public class DataServerTests
    {
        [Fact]
        public void ServerBuildsManagerTreeFromPlugins()
        {
            DataServer server = TestData.Server;
            PluginDomain.PluginManager plugin = (PluginDomain.PluginManager)server.Managers.FindByManagerType("PluginDomain");
            Assert.Same(server, plugin.Parent);
            Assert.Same(plugin, plugin.Children.FindByManagerType("PluginChildDomain").Parent);
            // A child manager is found only below its parent, never among the server's top-level
            // managers.
            Assert.Null(server.Managers.FindByManagerType("PluginChildDomain"));

            // The file lists the fallback domain first; plug-in domains are loaded before it.
            string file = Path.Combine(TestData.NewDir(), "plugin.vdsxml");
            IProject project = TestData.Create(file);
            TestData.AddFallbackDomain(project);
            TestData.AddDomain(plugin, project, "<Domain type=\"PluginDomain.Data\"/>");
            project.Save();
            project.Close();

            project = TestData.Load(file);
            Assert.Equal(2, project.Domains.Count);
            Assert.Same(plugin, project.Domains[0].Manager);
            Assert.Same(server.FallbackDomainManager, project.Domains[1].Manager);
            project.Close();
        }

        [Fact]
        public void CreateRegistersProjectOncePerFile()
        {
            DataServer server = TestData.Server;
            object added = null;
            // Only additions are captured, so a removal during Create would not overwrite the
            // captured project.
            ListPropertyChanged handler = delegate(object sender, object p, ChangeType change)
            {
                if (change == ChangeType.added) added = p;
            };
            server.ProjectListChanged += handler;
            string file = Path.Combine(TestData.NewDir(), "new.vdsxml");
            IProject project = TestData.Create(file);
            server.ProjectListChanged -= handler;

            Assert.Same(project, added);
            Assert.Same(project, server.Projects.FindByProjectName("new"));
            int count = server.Projects.Count;
            // A second Create on the same file while the first project is open throws, and the
            // unchanged count shows that nothing was registered.
            Assert.Throws<DataServerException>(() => TestData.Create(file));
            Assert.Equal(count, server.Projects.Count);
            project.Close();
        }

        [Fact]
        public void CloseRemovesProject()
        {
            DataServer server = TestData.Server;
            IProject project = TestData.Create(Path.Combine(TestData.NewDir(), "closed.vdsxml"));
            object removed = null;
            ListPropertyChanged handler = delegate(object sender, object p, ChangeType change)
            {
                if (change == ChangeType.removed) removed = p;
            };
            server.ProjectListChanged += handler;
            project.Close();
            server.ProjectListChanged -= handler;

            Assert.Same(project, removed);
            // The result of -1 shows that the closed project has left the list, not only that its
            // removal was announced.
            Assert.Equal(-1, server.Projects.IndexOf(project));
        }

        [Fact]
        public void ExceptionsCarryTheirOwnErrorCodes()
        {
            // Each HResult is 0x80040000 with the exception's own code in the low 16 bits: 1 for
            // DataServerException and 2 for XmlValidationException.
            Assert.Equal(unchecked((int)0x80040001), new DataServerException("x").HResult);
            Assert.Equal(unchecked((int)0x80040002), new XmlValidationException().HResult);
        }
    }
}
