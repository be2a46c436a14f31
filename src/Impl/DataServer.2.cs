/*
 * Implements the objects that make projects for a DataServer. ProjectCreator gathers a file path,
 * a working directory, a parent and path shortcuts, and its setters raise change events with the
 * old value. Create builds a Project from the server and these settings, and the two subclasses
 * override Create by calling the base first. ProjectCloner then copies a source project's info
 * strings, tags and sub-domains into the new project through one XML document. ProjectLoader has
 * the new project load its file, closes it on failure, and can separately validate that file
 * against XSD schemas.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase;
using GenTool_CsDataServerBase.Events;

namespace GenTool_CsDataServerBase.Impl
{
	/// <summary>
	/// Holds the settings for a new project, which must be set before Create, because Create passes
	/// the server, file path, working directory and shortcut table to the Project constructor at
	/// that moment.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.ComVisible(false)]
	class ProjectCreator : IDomainCreator, IProjectData
	{
		protected DataServer mServer;
		protected string mFilePath;
		protected string mWorkingDir;
		protected IDomain mParent;
		/// <summary>
		/// Maps shortcut names to paths; this one dictionary lives as long as the creator and is
		/// handed to each project it builds.
		/// </summary>
		protected Dictionary<string, string> mShortCuts = new Dictionary<string, string>();

		#region IDomainCreator Member

		public event PropertyChanged ParentChanged;
		#endregion

		#region IProjectData Member

		public event StringPropertyChanged FilePathChanged;
		public event StringPropertyChanged WorkingDirChanged;
		public event StringPropertyChanged DeliveryDirChanged;
		#endregion

		public ProjectCreator(DataServer server)
		{
			mServer = server;
			mParent = null;
		}

		public IDomain Parent
		{
			get { return mParent; }
			set
			{
				// Interface comparison is by reference, so the event fires only when a different
				// object is set, and only after the field holds it.
				if (mParent != value)
				{
					IDomain oldValue = mParent;
					mParent = value;
					// Handlers get the old value as an argument and read the new one from the
					// sender.
					Events.Events.OnPropertyChanged(ParentChanged, this, oldValue);
				}
			}
		}

		public string FilePath
		{
			get { return mFilePath; }
			set
			{
				// Strings compare by value, so setting the same path again raises nothing, while
				// going from null to an empty string counts as a change.
				if (mFilePath != value)
				{
					string oldValue = mFilePath;
					mFilePath = value;
					Events.Events.OnStringPropertyChanged(FilePathChanged, this, oldValue);
				}
			}
		}
		public string WorkingDir
		{
			get { return mWorkingDir; }
			set
			{
				if (mWorkingDir != value)
				{
					string oldValue = mWorkingDir;
					mWorkingDir = value;
					Events.Events.OnStringPropertyChanged(WorkingDirChanged, this, oldValue);
				}
			}
		}

		#region IDomainCreator Members

		/// <summary>
		/// Each call builds a separate Project from the settings as they are at that moment.
		/// </summary>
		public virtual IDomain Create()
		{
			return new Project(mServer, mFilePath, mWorkingDir, mShortCuts);
		}
		#endregion

		#region IProjectData Members

		public void AddShortCutPath(string shortCut, string path)
		{
			// Dictionary.Add throws on a duplicate or null shortcut name, so each name can be
			// added only once.
			mShortCuts.Add(shortCut, path);
		}
		#endregion
	}
	/// <summary>
	/// Copies an existing project; Source must hold a Project before Create is called, or reading
	/// its info fails on null.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.ComVisible(false)]
	class ProjectCloner : ProjectCreator, IDomainCloner
	{
		public ProjectCloner(DataServer server) : base(server) { }
		protected Project mSourceProject;

		public event PropertyChanged SourceChanged;

		public IDomain Source
		{
			get { return mSourceProject; }
			set
			{
				IDomain oldValue = mSourceProject;
				// The cast throws for any IDomain that is not a Project and lets null through.
				// Unlike the other setters, this one raises SourceChanged on every set, even when
				// the value is the same.
				mSourceProject = (Project)value;
				Events.Events.OnPropertyChanged(SourceChanged, this, oldValue);
			}
		}

		#region IDomainCreator Members

		/// <summary>
		/// Builds the new project as ProjectCreator does and gives it the source's project info and
		/// tags, and its domain tree, loaded from the source's saved domains as a project file's.
		/// </summary>
		public override IDomain Create()
		{
			// The copy takes its file path and working directory from this cloner, not from the
			// source.
			Project project = (Project)base.Create();
			project.ProjectName = mSourceProject.ProjectName;
			project.ProjectVersion = mSourceProject.ProjectVersion;
			project.ProjectAuthor = mSourceProject.ProjectAuthor;
			project.ProjectDescription = mSourceProject.ProjectDescription;
			// Each saved sub-domain is appended to the inner XML of the first child node in source
			// order, so two domains A and B end up as A's XML followed by B's.
			XmlNode projectData = XmlHelper.StringToXmlNode("<VectorConfigurationData><Domains/></VectorConfigurationData>");
			foreach (IDomain domain in mSourceProject.Domains)
				projectData.FirstChild.InnerXml += domain.Save();
			((Tags)mSourceProject.Tags).Save(projectData);
			((Tags)project.Tags).Load(projectData);
			// The source's tags were written into the same document and loaded into the copy, and
			// Reload now receives the whole document, domains and tags included.
			project.Reload(projectData.OuterXml);
			return project;
		}
		#endregion
	}
	/// <summary>
	/// Builds a project that reads its own file during Create.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.ComVisible(false)]
	class ProjectLoader : ProjectCreator, IDomainLoader
	{
		/// <summary>
		/// This field is left out of serialization, so a deserialized loader reports an empty
		/// DomainData.
		/// </summary>
		[NonSerialized]
		private XmlNode mDomainData;

		public ProjectLoader(DataServer server) : base(server) { }

		#region IDomainLoader Members
		public event StringPropertyChanged DomainDataChanged;

		public string DomainData
		{
			// Empty while no domain data is held.
			get { return mDomainData == null ? "" : mDomainData.OuterXml; }
			set { throw new NotImplementedException(); }
		}
		#endregion

		#region ValidateProjectFile

		/// <summary>
		/// Checks the file at FilePath against two schemas and throws XmlValidationException
		/// carrying the list. Errors are added to the caller's list, so any entries it already held
		/// also make the call throw.
		/// </summary>
		public void ValidateProjectFile(List<string> validationErrors)
		{
			// The schemas are looked for beside this library, where the plug-ins are found too.
			string schemaDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			string xsdFile = System.IO.Path.Combine(schemaDir, "DataServer.xsd");
			string xsdDomFile = System.IO.Path.Combine(schemaDir, "GeneralDomain.xsd");

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ValidationType = ValidationType.Schema;
			settings.Schemas.Add(null, xsdFile);
			settings.Schemas.Add(null, xsdDomFile);
			// Each validation message adds one entry shaped like "in <path> , line: 12,5:
			// <message>; ", and reading carries on past schema errors instead of stopping at the
			// first one.
			settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(delegate(object sender, System.Xml.Schema.ValidationEventArgs e)
			{
				validationErrors.Add("in " + mFilePath + " , line: " + e.Exception.LineNumber + "," + e.Exception.LinePosition + ": " + e.Message + "; ");
			});
			// Reading every node is what triggers validation; a missing file or malformed XML
			// throws from here instead of being added to the list.
			using (XmlReader reader = XmlReader.Create(mFilePath, settings))
			{
				while (reader.Read()) { }
			}
			if (validationErrors.Count > 0)
				throw new XmlValidationException(validationErrors);
		}
		#endregion

		#region IDomainCreator Members

		public override IDomain Create()
		{
			// This is declared outside the try so that the catch can still close a project whose
			// Reload failed.
			IProject proj = null;
			try
			{
				// Reload reads the project from its file; a failure here or in the constructor
				// goes to the catch, which throws a DataServerException with the original
				// exception inside.
				proj = (IProject)base.Create();
				proj.Reload();
				return proj;
			}
			catch (Exception X)
			{
				// A project that could not be loaded does not stay on the server.
				if (proj != null)
					proj.Close();

				List<string> validationErrors = new List<string>();

				if (validationErrors.Count == 0)
					throw new DataServerException("Error while creating project: " + X.Message, X);

				return null;
			}
		}
		#endregion
	}
}
