/*
 * Tests a project's life cycle through TestData: save and load round trips, refusal of too-old
 * files, reload, save-as, path resolution and cloning. Nested is the data of one fallback domain
 * with a $(ProjectDir) file and a sub-domain whose file has a bare name. Several tests add it and
 * check that the bare name resolves against the project folder. Each test works in new folders.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GenTool_CsDataServerBase.Impl;
using Xunit;

namespace GenTool_CsDataServerBase.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// The inner file has no prefix, so it resolves in the project folder, as the round-trip
        /// test checks.
        /// </summary>
        const string Nested = "<Domain type=\"Unknown\"><FileReferences><File>$(ProjectDir)\\outer.txt</File></FileReferences>"
            + "<Domains><Domain><FileReferences><File>inner.txt</File></FileReferences></Domain></Domains></Domain>";

        [Fact]
        public void SaveThenLoadRestoresTheProject()
        {
            string dir = TestData.NewDir();
            string libDir = TestData.NewDir();
            string file = Path.Combine(dir, "round.vdsxml");
            IDomainCreator creator = TestData.Server.CreateDomainCreator();
            ((IProjectData)creator).AddShortCutPath("Lib", libDir);
            IProject project = TestData.Make(creator, file);
            project.ProjectVersion = "2.1";
            project.ProjectAuthor = "Ann";
            project.ProjectDescription = "Round trip";
            // The < in a plain tag must come back as text, and the XML tag below must come back as
            // markup.
            project.Tags.Add("Plain", "a < b");
            project.Tags.AddAsXml("Xml", "<Value Kind=\"x\">1</Value>");
            TestData.AddFallbackDomain(project, "$(Lib)\\lib.txt");
            TestData.AddDomain(TestData.Server.FallbackDomainManager, project, Nested);
            project.Save();
            project.Close();

            // The loader knows no shortcut Lib: the one stored in the file is used.
            project = TestData.Load(file);
            Assert.Equal("round", project.ProjectName);
            Assert.Equal("2.1", project.ProjectVersion);
            Assert.Equal("Ann", project.ProjectAuthor);
            Assert.Equal("Round trip", project.ProjectDescription);
            string value;
            Assert.True(project.Tags.TryGetValue("Plain", out value));
            Assert.Equal("a < b", value);
            Assert.True(project.Tags.TryGetValueAsXml("Xml", out value));
            Assert.Equal("<Value Kind=\"x\">1</Value>", value);
            // Plain and XML tags are kept in separate maps, so the XML tag's name is unknown to
            // ContainsTag.
            Assert.False(project.Tags.ContainsTag("Xml"));

            Assert.Equal(2, project.Domains.Count);
            // Example: $(Lib)\\lib.txt becomes libDir\\lib.txt.
            Assert.Equal(Path.Combine(libDir, "lib.txt"), project.Domains[0].Files[0].ResolvedFilePath);
            IDomain outer = project.Domains[1];
            Assert.Equal(Path.Combine(dir, "outer.txt"), outer.Files[0].ResolvedFilePath);
            Assert.Equal(1, outer.Domains.Count);
            // The sub-domain's bare inner.txt resolves against the project folder dir.
            Assert.Equal(Path.Combine(dir, "inner.txt"), outer.Domains[0].Files[0].ResolvedFilePath);
            project.Close();

            // A fallback domain with no parent is the top of its chain and writes its own data.
            Assert.Equal(Nested, TestData.AddDomain(TestData.Server.FallbackDomainManager, null, Nested).Save());
        }

        [Fact]
        public void LoadRefusesTooOldFile()
        {
            string file = Path.Combine(TestData.NewDir(), "old.vdsxml");
            IProject project = TestData.Create(file);
            project.Save();
            project.Close();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(file);
            // Version 0 lies below the lowest version the project accepts, so loading fails with
            // DomainHelper's version message.
            xmlDoc.DocumentElement.SetAttribute("PersistencyVersion", "0");
            xmlDoc.Save(file);

            int count = TestData.Server.Projects.Count;
            IDomainLoader loader = TestData.Server.CreateDomainLoader();
            // A fresh loader starts with empty domain data.
            Assert.Equal("", loader.DomainData);
            DataServerException error = Assert.Throws<DataServerException>(() => TestData.Make(loader, file));
            // The version error arrives as the inner exception of a DataServerException.
            Assert.Contains("persistency version 0", error.InnerException.Message);
            // Read through the exception's own type and through System.Exception, the inner
            // exception is the same object.
            Assert.Same(error.InnerException, ((System.Exception)error).InnerException);
            // A failed load leaves no project registered.
            Assert.Equal(count, TestData.Server.Projects.Count);
        }

        [Fact]
        public void ReloadReusesDomainsAndDropsRemovedOnes()
        {
            string file = Path.Combine(TestData.NewDir(), "reload.vdsxml");
            IProject project = TestData.Create(file);
            TestData.AddDomain(TestData.Server.FallbackDomainManager, project, Nested);
            // Twenty fallback domains with one file each follow Nested, so the file holds 21
            // domains.
            for (int i = 1; i <= 20; i++)
            {
                TestData.AddFallbackDomain(project, "file" + i + ".txt");
            }
            project.Save();
            project.Close();
            project = TestData.Load(file);
            IDomain nested = project.Domains[0];
            IDomain second = project.Domains[1];
            // The tag is never saved, so Reload must drop it.
            project.Tags.Add("Unsaved", "x");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(file);
            XmlNode domains = xmlDoc.DocumentElement["Domains"];
            // Removing the last child drops the domain of file20.txt and leaves 20 domains.
            domains.RemoveChild(domains.LastChild);
            // Child 1 is the domain of file1.txt; its path is rewritten on disk only.
            domains.ChildNodes[1].SelectSingleNode("FileReferences/File").InnerText = "changed.txt";
            xmlDoc.Save(file);
            project.Reload();

            Assert.Equal(20, project.Domains.Count);
            // Assert.Same shows that Reload keeps the existing domain objects instead of building
            // new ones.
            Assert.Same(nested, project.Domains[0]);
            Assert.Equal("outer.txt", Path.GetFileName(nested.Files[0].ResolvedFilePath));
            Assert.Same(second, project.Domains[1]);
            Assert.Equal("changed.txt", second.Files[0].FilePath);
            // Still one file: the changed path replaced the old reference rather than being added
            // beside it.
            Assert.Equal(1, second.Files.Count);
            for (int i = 2; i < 20; i++)
            {
                // Domains 2 to 19 keep file2 to file19, so only the last domain was dropped.
                Assert.Equal("file" + i + ".txt", project.Domains[i].Files[0].FilePath);
            }
            Assert.False(project.Tags.ContainsTag("Unsaved"));
            project.Close();
        }

        [Fact]
        public void SaveAsRenamesReferencesThatFollowTheProject()
        {
            string oldDir = TestData.NewDir();
            string newDir = TestData.NewDir();
            File.WriteAllText(Path.Combine(oldDir, "old_lib.txt"), "library");
            IProject project = TestData.Create(Path.Combine(oldDir, "old.vdsxml"));
            string beside = oldDir + "_beside" + Path.DirectorySeparatorChar + "old_beside.txt";
            IDomain domain = TestData.AddFallbackDomain(project,
                "$(ProjectDir)\\old_data.txt", "$(ProjectDir)\\old_lib.txt", "$(ProjectDir)\\shared.txt", beside);
            // old_lib.txt is marked read-only, which the asserts below expect to keep its name
            // while the file is copied.
            domain.Files[1].ReadOnly = true;

            // Expected: names that start with the old project name follow the new one (old_data to
            // new_data), the read-only old_lib is copied under its own name, shared.txt is kept,
            // and a path outside $(ProjectDir) stays as written.
            project.SaveAs(Path.Combine(newDir, "new.vdsxml"));

            Assert.True(File.Exists(Path.Combine(newDir, "new.vdsxml")));
            Assert.Equal(newDir, project.ProjectDir);
            Assert.Equal("$(ProjectDir)\\new_data.txt", domain.Files[0].FilePath);
            Assert.Equal("$(ProjectDir)\\old_lib.txt", domain.Files[1].FilePath);
            Assert.Equal("library", File.ReadAllText(Path.Combine(newDir, "old_lib.txt")));
            Assert.Equal("$(ProjectDir)\\shared.txt", domain.Files[2].FilePath);
            Assert.Equal(beside, domain.Files[3].FilePath);
            project.Close();
        }

        [Fact]
        public void ResolvePathUsesShortcutsAndReportsUnknownOnes()
        {
            string dir = TestData.NewDir();
            string workDir = TestData.NewDir();
            IDomainCreator creator = TestData.Server.CreateDomainCreator();
            ((IProjectData)creator).AddShortCutPath("Out", Path.Combine(dir, "out"));
            ((IProjectData)creator).FilePath = Path.Combine(dir, "paths.vdsxml");
            ((IProjectData)creator).WorkingDir = workDir;
            IProject project = (IProject)creator.Create();
            Assert.Equal(Path.Combine(dir, "a.txt"), project.ResolvePath("$(ProjectDir)\\a.txt"));
            Assert.Equal(Path.Combine(workDir, "b.txt"), project.ResolvePath("$(WorkingDir)\\b.txt"));
            // Out maps to dir\\out, so $(Out)\\c.txt gives dir\\out\\c.txt.
            Assert.Equal(Path.Combine(dir, "out", "c.txt"), project.ResolvePath("$(Out)\\c.txt"));

            List<IMessage> messages = new List<IMessage>();
            project.MessageEvent += delegate(object sender, IMessage msg) { messages.Add(msg); };
            // While DelayMessageEvent is on, messages are held back; turning it off sends them.
            project.DelayMessageEvent = true;
            project.ResolvePath("$(Nowhere)\\d.txt");
            Assert.Empty(messages);
            project.DelayMessageEvent = false;
            // The unknown shortcut yields exactly one warning, and its text names the shortcut.
            Assert.Equal(MessageType.tWarn, Assert.Single(messages).Type);
            Assert.Contains("Nowhere", messages[0].Message);
            project.Close();
        }

        [Fact]
        public void CloneCopiesInfoTagsAndDomains()
        {
            string file = Path.Combine(TestData.NewDir(), "source.vdsxml");
            IProject source = TestData.Create(file);
            source.ProjectAuthor = "Bea";
            source.ProjectVersion = "3";
            TestData.AddDomain(TestData.Server.FallbackDomainManager, source, Nested);
            source.Tags.Add("Owner", "Bea");
            source.Tags.AddAsXml("Layout", "<Grid Rows=\"2\" />");
            source.Save();
            source.Close();
            source = TestData.Load(file);
            // The source file's text is kept to show that cloning and saving the clone leave it
            // unchanged.
            string saved = File.ReadAllText(file);

            string cloneFile = Path.Combine(TestData.NewDir(), "clone.vdsxml");
            IDomainCloner cloner = TestData.Server.CreateDomainCloner();
            cloner.Source = source;
            // Although it is made for clone.vdsxml, the clone keeps the source's project name, as
            // AssertCloned checks.
            IProject clone = TestData.Make(cloner, cloneFile);
            AssertCloned(clone, cloneFile);
            clone.Save();
            clone.Close();
            clone = TestData.Load(cloneFile);
            AssertCloned(clone, cloneFile);

            Assert.Equal(saved, File.ReadAllText(file));
            // The source still has its sub-domain, so cloning copied it rather than moving it.
            Assert.Equal(1, source.Domains[0].Domains.Count);
            clone.Close();
            source.Close();
        }

        /// <summary>
        /// Runs on the fresh clone and again after it is saved and loaded, so both the copy and its
        /// stored form are checked.
        /// </summary>
        private static void AssertCloned(IProject clone, string cloneFile)
        {
            string value;
            Assert.Equal("source", clone.ProjectName);
            Assert.Equal("Bea", clone.ProjectAuthor);
            Assert.Equal("3", clone.ProjectVersion);
            Assert.Equal(1, clone.Domains.Count);
            // outer.txt resolves in the clone's folder, so $(ProjectDir) follows the new file.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(cloneFile), "outer.txt"), clone.Domains[0].Files[0].ResolvedFilePath);
            Assert.Equal(1, clone.Domains[0].Domains.Count);
            // The bare inner.txt is copied as written.
            Assert.Equal("inner.txt", clone.Domains[0].Domains[0].Files[0].FilePath);
            Assert.True(clone.Tags.TryGetValue("Owner", out value));
            Assert.Equal("Bea", value);
            Assert.True(clone.Tags.TryGetValueAsXml("Layout", out value));
            Assert.Equal("<Grid Rows=\"2\" />", value);
        }
    }
}
