/*
 * Builds a project file at the path given as the first argument and adds one fallback domain with
 * two file references. It saves and closes the project, then reads the same file back through a
 * fresh loader. It prints the project, each domain's manager type, and each file's stored path
 * beside its resolved path. The file path and working directory are set on the creator and on the
 * loader through IProjectData before Create is called.
 */
using System;
using GenTool_CsDataServerBase;
using GenTool_CsDataServerBase.Impl;

// Creates a project with a fallback domain, saves it, loads it again and prints it.
// Usage: mono Example.exe <project file>.vdsxml
class Program
{
    static void Main(string[] args)
    {
        IDataServer server = new DataServerManager().DataServer;

        IDomainCreator creator = server.CreateDomainCreator();
        ((IProjectData)creator).FilePath = args[0];
        ((IProjectData)creator).WorkingDir = Environment.CurrentDirectory;
        IProject project = (IProject)creator.Create();
        project.ProjectAuthor = "Example";
        project.ProjectDescription = "A project made by the example";
        project.Tags.Add("Purpose", "demo");

        // The cast to DataServer reaches FallbackDomainManager, which then makes the loader for
        // the new domain.
        IDomainLoader loader = ((DataServer)server).FallbackDomainManager.CreateDomainLoader();
        // The $(ProjectDir) and $(WorkingDir) prefixes stay as written in FilePath;
        // ResolvedFilePath, printed below, expands them through the domain.
        loader.DomainData = "<Domain type=\"Unknown.Data\"><FileReferences>"
            + "<File>$(ProjectDir)\\data.txt</File><File>$(WorkingDir)\\notes.txt</File>"
            + "</FileReferences></Domain>";
        // The parent is set before Create; with the project as parent, the new domain appears in
        // project.Domains, which the loop below prints.
        loader.Parent = project;
        loader.Create();

        project.Save();
        project.Close();

        IDomainLoader projectLoader = server.CreateDomainLoader();
        ((IProjectData)projectLoader).FilePath = args[0];
        ((IProjectData)projectLoader).WorkingDir = Environment.CurrentDirectory;
        // A loader rather than a creator reads the saved file, so the printed data comes from disk
        // and not from the closed project.
        project = (IProject)projectLoader.Create();

        Console.WriteLine("Project: " + project.ProjectName);
        Console.WriteLine("Author:  " + project.ProjectAuthor);
        foreach (IDomain domain in project.Domains)
        {
            Console.WriteLine("Domain of " + domain.Manager.ManagerType);
            foreach (IFileReference file in domain.Files)
            {
                Console.WriteLine("  " + file.FilePath + " -> " + file.ResolvedFilePath);
            }
        }
        project.Close();
    }
}
