/*
 * Tests the two read-only flags of a file reference and the file watcher, using real files in new
 * folders. Events that may arrive later are awaited on a ManualResetEvent through TestData.Wait
 * rather than checked at once.
 */
using System.IO;
using System.Threading;
using GenTool_CsDataServerBase.Impl;
using Xunit;

namespace GenTool_CsDataServerBase.Tests
{
    public class FileReferenceTests
    {
        [Fact]
        public void ReadOnlyFlagsAreKeptApart()
        {
            string dir = TestData.NewDir();
            File.WriteAllText(Path.Combine(dir, "data.txt"), "");
            IProject project = TestData.Create(Path.Combine(dir, "flags.vdsxml"));
            IFileReference file = TestData.AddFallbackDomain(project, "$(ProjectDir)\\data.txt").Files[0];
            Assert.False(FileReference.IsReadOnly(file));

            // Setting the filesystem flag changes the attribute on disk but leaves the reference's
            // own ReadOnly false.
            file.ReadOnlyInFilesystem = true;
            Assert.True(FileReference.IsReadOnly(file));
            Assert.False(file.ReadOnly);
            Assert.True((File.GetAttributes(file.ResolvedFilePath) & FileAttributes.ReadOnly) != 0);
            file.ReadOnlyInFilesystem = false;
            Assert.False(FileReference.IsReadOnly(file));

            bool? oldValue = null;
            ManualResetEvent raised = new ManualResetEvent(false);
            project.ReadOnlyChanged += delegate(object sender, bool old) { oldValue = old; raised.Set(); };
            project.ReadOnly = true;
            // Setting ReadOnly on the project reaches its file references.
            Assert.True(project.Files[0].ReadOnly);
            Assert.True(TestData.Wait(raised));
            // The handler receives the old value, false, because the project was not read-only
            // before.
            Assert.False(oldValue);
            project.Close();
        }

        [Fact]
        public void ChangeOnDiskSetsModifiedWhileWatched()
        {
            string dir = TestData.NewDir();
            string path = Path.Combine(dir, "watched.txt");
            File.WriteAllText(path, "one");
            IProject project = TestData.Create(Path.Combine(dir, "watch.vdsxml"));
            IFileReference file = TestData.AddFallbackDomain(project, "$(ProjectDir)\\watched.txt").Files[0];
            ManualResetEvent raised = new ManualResetEvent(false);
            file.ModifiedChanged += delegate(object sender, bool old) { raised.Set(); };

            file.WatchingEnabled = false;
            File.WriteAllText(path, "two");
            // With watching off, the write of "two" must not raise ModifiedChanged within one
            // second.
            Assert.False(TestData.Wait(raised, 1000));
            // Turning watching back on builds a new watcher, which sees the write of "three".
            file.WatchingEnabled = true;
            File.WriteAllText(path, "three");
            Assert.True(TestData.Wait(raised));
            Assert.True(file.Modified);
            project.Close();
        }
    }
}
