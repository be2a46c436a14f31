/*
 * Test helpers that build projects and domains through the DataServer of a new DataServerManager,
 * created again on every read of Server. Create and Load both go through Make, and
 * AddFallbackDomain builds domain XML for AddDomain.
 */
using System;
using System.IO;
using System.Threading;
using GenTool_CsDataServerBase;
using GenTool_CsDataServerBase.Impl;

namespace GenTool_CsDataServerBase.Tests
{
    static class TestData
    {
        public static DataServer Server
        {
            get { return (DataServer)new DataServerManager().DataServer; }
        }

        public static string NewDir()
        {
            // Format "N" gives 32 hex digits with no hyphens, so each call gets its own directory.
            string dir = Path.Combine(Path.GetTempPath(), "dsb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static IProject Create(string filePath)
        {
            return Make(Server.CreateDomainCreator(), filePath);
        }

        public static IProject Load(string filePath)
        {
            return Make(Server.CreateDomainLoader(), filePath);
        }

        /// <summary>
        /// The creator must also implement IProjectData, or the casts throw InvalidCastException;
        /// the path and working directory are set before Create runs.
        /// </summary>
        public static IProject Make(IDomainCreator creator, string filePath)
        {
            ((IProjectData)creator).FilePath = filePath;
            ((IProjectData)creator).WorkingDir = Path.GetDirectoryName(filePath);
            return (IProject)creator.Create();
        }

        /// <summary>Adds a domain through the manager's loader, as the program does.</summary>
        public static IDomain AddDomain(IDomainManager manager, IDomain parent, string data)
        {
            IDomainLoader loader = manager.CreateDomainLoader();
            loader.DomainData = data;
            loader.Parent = parent;
            return loader.Create();
        }

        public static IDomain AddFallbackDomain(IDomain parent, params string[] files)
        {
            string data = "<Domain type=\"Unknown\"><FileReferences>";
            foreach (string file in files)
            {
                // For files a.txt and b.txt the finished data is <Domain
                // type="Unknown"><FileReferences><File>a.txt</File><File>b.txt</File></FileReferences></Domain>.
                data += "<File>" + file + "</File>";
            }
            return AddDomain(Server.FallbackDomainManager, parent, data + "</FileReferences></Domain>");
        }

        /// <summary>Waits for an event that is raised asynchronously.</summary>
        public static bool Wait(ManualResetEvent raised, int milliseconds = 10000)
        {
            // Returns false if the event is not set within the timeout, which is ten seconds by
            // default.
            return raised.WaitOne(milliseconds);
        }
    }
}
