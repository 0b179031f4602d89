using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Model;
using Devart.SytaTor.Documenter.Serialization;
using Documenter.Presentation;
using ExportModel;

namespace DocumenterHost
{
	/// <summary>
	/// A documentation, the .ddoc document: the connections it covers with the generation
	/// options, the included flags, the cover page's title and style, and the model loaded
	/// through the connections, which the documenter's screen shows. The file is XML:
	/// &lt;Documentation&gt; with a Connection element (its connection string) for each
	/// connection, then Options, Settings and the Included flags.
	/// </summary>
	internal sealed class DesignDocument : IDocument, IDisposable
	{
		private static readonly XmlSerializer IncludedSerializer = new XmlSerializer(typeof(IncludedSerializationModel[]), new XmlRootAttribute("Included"));
		private readonly IIocContainer container;
		private readonly IncludedSection included = new IncludedSection();
		private readonly DocumenterView view = new DocumenterView();
		private readonly DocumenterPresenter presenter;
		private string moniker;
		private DocModel model;
		private GenerationModel loadedSettings;
		private bool closing;

		public DesignDocument(IIocContainer container, string fileName, string caption)
		{
			this.container = container;
			moniker = fileName;
			presenter = new DocumenterPresenter(this) { View = view };
			view.SetPresenter(presenter);
			presenter.InitializeViews();
			presenter.ApplyState(ViewState.NotConnected);
		}

		public Guid EditorFactoryId { get; set; }

		public string Moniker
		{
			get { return moniker; }
		}

		public string Name
		{
			get { return Path.GetFileName(moniker); }
		}

		public Control Control
		{
			get { return view; }
		}

		public ExportProperties Properties { get; set; }

		internal bool Modified { get; private set; }

		/// <summary>
		/// The first model loaded after the file takes the file's title and style.
		/// </summary>
		public DocModel Model
		{
			get { return model; }
			set
			{
				model = value;
				if (model != null && loadedSettings != null)
				{
					GetSettings().Title = loadedSettings.Title;
					GetSettings().Style = loadedSettings.Style;
					loadedSettings = null;
				}
			}
		}

		public GenerationModel GetSettings()
		{
			return Model.GetPropertyValue<GenerationModel>("CoverPage");
		}

		public IIncludedSection GetIncludedSection()
		{
			return included;
		}

		public IIocContainer GetIocContainer()
		{
			return container;
		}

		public Guid GetContainerId()
		{
			return ServiceManager.GetContainerId(container);
		}

		public DocumenterView GetView()
		{
			return view;
		}

		public DocumenterView GetViewContainer()
		{
			return view;
		}

		public DesignDocument Connections()
		{
			return this;
		}

		/// <summary>
		/// Loads the connections, with the named databases (null: those included) checked.
		/// </summary>
		public void Update(string[] databases)
		{
			presenter.InitializeAsync(databases);
		}

		public void SetMoniker(string value)
		{
			moniker = value;
			ServiceManager.Windows?.UpdateCaption(this);
		}

		public void SetModified(bool value)
		{
			Modified = value;
		}

		public bool IsClosing()
		{
			return closing;
		}

		/// <summary>
		/// A file that names connections starts loading them.
		/// </summary>
		public void Load(string fileName)
		{
			XElement file = XElement.Load(fileName);
			IDataConnectionService service = ServiceManager.GetService<IDataConnectionService>();
			IDataConnection[] connections = file.Elements("Connection").Select(c => service.AddConnection(GetContainerId(), (string)c.Attribute("ConnectionString"))).ToArray();
			XElement options = file.Element("Options");
			XElement settings = file.Element("Settings");
			XElement flags = file.Element("Included");
			if (settings != null)
				loadedSettings = new GenerationModel { Title = (string)settings.Attribute("Title"), Style = (string)settings.Attribute("Style") };
			if (flags != null)
			{
				foreach (IncludedSerializationModel flag in (IncludedSerializationModel[])IncludedSerializer.Deserialize(flags.CreateReader()))
					included.AddIncluded(flag.Uid, flag.Included);
			}
			if (connections.Length == 0)
				return;
			Properties = new ExportProperties(connections, options == null ? null : new GenerationOptions
			{
				FileName = (string)options.Attribute("FileName"),
				FileFormat = (FileFormat)Enum.Parse(typeof(FileFormat), (string)options.Attribute("FileFormat")),
				AppendTimestamp = (bool)options.Attribute("AppendTimestamp"),
				OpenAfterGeneration = (bool)options.Attribute("OpenAfterGeneration")
			});
			presenter.RefreshDocumentAsync();
		}

		public void Save(string fileName)
		{
			GenerationModel settings = model != null ? GetSettings() : loadedSettings ?? new GenerationModel();
			GenerationOptions options = Properties != null ? Properties.GetOptions() : new GenerationOptions();
			XElement file = new XElement("Documentation",
				(Properties != null ? Properties.Connections : new IDataConnection[0]).Select(c => new XElement("Connection", new XAttribute("ConnectionString", c.ConnectionString))),
				new XElement("Options", new XAttribute("FileName", options.FileName ?? string.Empty), new XAttribute("FileFormat", options.FileFormat),
					new XAttribute("AppendTimestamp", options.AppendTimestamp), new XAttribute("OpenAfterGeneration", options.OpenAfterGeneration)),
				new XElement("Settings", new XAttribute("Title", settings.Title), new XAttribute("Style", settings.Style)));
			XDocument flags = new XDocument();
			using (XmlWriter writer = flags.CreateWriter())
				IncludedSerializer.Serialize(writer, included.Select(f => new IncludedSerializationModel(f.Key, f.Value)).ToArray());
			file.Add(flags.Root);
			file.Save(fileName);
			SetMoniker(fileName);
			SetModified(false);
		}

		public void Dispose()
		{
			closing = true;
			presenter.Dispose();
		}

		/// <summary>
		/// The included flags by uid.
		/// </summary>
		private sealed class IncludedSection : Dictionary<string, bool>, IIncludedSection
		{
			public void AddIncluded(string uid, bool includedState)
			{
				this[uid] = includedState;
			}

			public void RemoveIncluded(string uid)
			{
				Remove(uid);
			}

			public bool? GetIncluded(string uid)
			{
				bool value;
				return TryGetValue(uid, out value) ? value : (bool?)null;
			}
		}
	}
}
