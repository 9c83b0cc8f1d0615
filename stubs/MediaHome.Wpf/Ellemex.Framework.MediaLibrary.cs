// Stand-in for the host application's media library (Ellemex.Framework.MediaLibrary): the library's
// entities (files, folders, drives, slideshows and their files, properties) kept in memory, with the
// queries and saves the plug-in calls, run on the library's own thread. A save writes the tables to
// library.xml in the library folder, which the library reads when it is first used.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
	/// <summary>
	/// A row of the library. Context is the <see cref="Entities"/> the row belongs to.
	/// </summary>
	public abstract class EntityBase
	{
		public object Context { get; internal set; }

		internal abstract long Key { get; }

		/// <summary>
		/// The scope that properties of an entity are stored under, e.g. "Slideshow:3".
		/// </summary>
		public static string GetScopeOf(EntityBase entity)
		{
			if (entity == null) throw new ArgumentNullException("entity");
			return String.Format(CultureInfo.InvariantCulture, "{0}:{1}", entity.GetType().Name, entity.Key);
		}
	}

	public class Drive : EntityBase
	{
		public long PKDrive { get; internal set; }

		public string RootPath { get; internal set; }

		internal override long Key { get { return PKDrive; } }
	}

	public class Folder : EntityBase
	{
		private Drive drive;

		public long PKFolder { get; internal set; }

		public long FKDrive { get; internal set; }

		public string Path { get; internal set; }

		public Drive Drive
		{
			get { return drive; }
			set
			{
				drive = value;
				FKDrive = value == null ? 0 : value.PKDrive;
			}
		}

		internal override long Key { get { return PKFolder; } }
	}

	public class File : EntityBase
	{
		private Folder folder;

		public long PKFile { get; internal set; }

		public long FKFolder { get; internal set; }

		public string Name { get; internal set; }

		public string Guid { get; internal set; }

		public long Size { get; internal set; }

		public DateTime ModificationTime { get; internal set; }

		public DateTime CreationTime { get; internal set; }

		public int Width { get; internal set; }

		public int Height { get; internal set; }

		public MediaKind MediaKind { get; internal set; }

		public Folder Folder
		{
			get { return folder; }
			set
			{
				folder = value;
				FKFolder = value == null ? 0 : value.PKFolder;
			}
		}

		/// <summary>
		/// The file's full path; the folder must be set.
		/// </summary>
		public string FullPath
		{
			get { return System.IO.Path.Combine(Folder.Path, Name); }
		}

		internal override long Key { get { return PKFile; } }
	}

	/// <summary>
	/// A slideshow; photo products are slideshows of kind 1.
	/// </summary>
	public class Slideshow : EntityBase
	{
		internal const int PhotobookKind = 1;

		public long PKSlideshow { get; internal set; }

		public string Name { get; set; }

		public int Kind { get; internal set; }

		public Guid ProjectGuid { get; internal set; }

		public long Pages { get; set; }

		public DateTime? CreationTime { get; set; }

		public DateTime? ModificationTime { get; set; }

		internal override long Key { get { return PKSlideshow; } }

		public static Slideshow CreatePhotobook(Entities entities, string name, int pages, Guid projectGuid)
		{
			if (entities == null) throw new ArgumentNullException("entities");
			var slideshow = new Slideshow { Name = name, Kind = PhotobookKind, Pages = pages, ProjectGuid = projectGuid };
			entities.Add(entities.slideshows, slideshow, key => slideshow.PKSlideshow = key);
			return slideshow;
		}

		/// <summary>
		/// Deletes the slideshow with its files and properties.
		/// </summary>
		public static void Delete(Slideshow slideshow)
		{
			if (slideshow == null) throw new ArgumentNullException("slideshow");
			var entities = (Entities)slideshow.Context;
			string scope = GetScopeOf(slideshow);
			entities.slideshowFiles.RemoveAll(item => item.FKSlideshow == slideshow.PKSlideshow);
			entities.properties.RemoveAll(item => item.Scope == scope);
			entities.slideshows.Remove(slideshow);
		}

		/// <summary>
		/// Appends the file after the slideshow's last one, marked as added from outside the editor.
		/// </summary>
		public void AddFile(File file)
		{
			if (file == null) throw new ArgumentNullException("file");
			var entities = (Entities)Context;
			int position = entities.slideshowFiles.Count(item => item.FKSlideshow == PKSlideshow) + 1;
			// 1 << 30: added from outside the editor, the usage a photo product reads as PhotoUsages.TaskButton.
			SlideshowFile.CreateNewSlideshowFile(entities, this, file.PKFile, position | 1 << 30);
		}
	}

	public class SlideshowFile : EntityBase
	{
		public long PKSlideshowFile { get; internal set; }

		public long FKSlideshow { get; internal set; }

		public long FKFile { get; internal set; }

		public int Position { get; set; }

		internal override long Key { get { return PKSlideshowFile; } }

		public static SlideshowFile CreateNewSlideshowFile(Entities entities, Slideshow slideshow, long fileKey, int position)
		{
			if (entities == null) throw new ArgumentNullException("entities");
			if (slideshow == null) throw new ArgumentNullException("slideshow");
			var slideshowFile = new SlideshowFile { FKSlideshow = slideshow.PKSlideshow, FKFile = fileKey, Position = position };
			entities.Add(entities.slideshowFiles, slideshowFile, key => slideshowFile.PKSlideshowFile = key);
			return slideshowFile;
		}

		public static void Delete(SlideshowFile slideshowFile)
		{
			if (slideshowFile == null) throw new ArgumentNullException("slideshowFile");
			((Entities)slideshowFile.Context).slideshowFiles.Remove(slideshowFile);
		}
	}

	/// <summary>
	/// A value stored under a scope and a key.
	/// </summary>
	public class Property : EntityBase
	{
		public long PKProperty { get; internal set; }

		public string Scope { get; internal set; }

		public string Name { get; internal set; }

		public object Value { get; set; }

		internal override long Key { get { return PKProperty; } }

		public static Property GetOrCreate(object context, string scope, string key)
		{
			var entities = context as Entities;
			if (entities == null) throw new ArgumentException("The context is not a media library.", "context");

			var property = entities.properties.FirstOrDefault(item => item.Scope == scope && item.Name == key);
			if (property == null)
			{
				property = new Property { Scope = scope, Name = key };
				entities.Add(entities.properties, property, pk => property.PKProperty = pk);
			}

			return property;
		}
	}

	/// <summary>
	/// The library's tables.
	/// </summary>
	public class Entities
	{
		internal readonly List<Drive> drives = new List<Drive>();
		internal readonly List<Folder> folders = new List<Folder>();
		internal readonly List<File> files = new List<File>();
		internal readonly List<Slideshow> slideshows = new List<Slideshow>();
		internal readonly List<SlideshowFile> slideshowFiles = new List<SlideshowFile>();
		internal readonly List<Property> properties = new List<Property>();
		internal long lastKey;

		public IQueryable<Drive> Drive { get { return drives.AsQueryable(); } }

		public IQueryable<Folder> Folder { get { return folders.AsQueryable(); } }

		public IQueryable<File> File { get { return files.AsQueryable(); } }

		public IQueryable<Slideshow> Slideshow { get { return slideshows.AsQueryable(); } }

		public IQueryable<SlideshowFile> SlideshowFile { get { return slideshowFiles.AsQueryable(); } }

		internal void Add<T>(List<T> table, T entity, Action<long> setKey) where T : EntityBase
		{
			setKey(++lastKey);
			entity.Context = this;
			table.Add(entity);
		}
	}

	/// <summary>
	/// The library as the library thread sees it.
	/// </summary>
	public class MediaLibrary
	{
		private const string LibraryFolderSetting = "MediaLibrary.DefaultLibraryFolder";
		private static string defaultLibraryFolder;
		private Entities entities;

		/// <summary>
		/// The folder of the library's own data: the appSettings value "MediaLibrary.DefaultLibraryFolder",
		/// else "MediaLibrary" in the user's local application data.
		/// </summary>
		public static string DefaultLibraryFolder
		{
			get
			{
				if (defaultLibraryFolder == null)
				{
					defaultLibraryFolder = ConfigurationManager.AppSettings[LibraryFolderSetting]
						?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MediaLibrary");
				}

				return defaultLibraryFolder;
			}
			set
			{
				defaultLibraryFolder = value;
			}
		}

		public Entities Entities
		{
			get { return entities ?? (entities = Load()); }
		}

		private static string LibraryFile
		{
			get { return System.IO.Path.Combine(DefaultLibraryFolder, "library.xml"); }
		}

		/// <summary>
		/// A base64 SHA-1 of the id, size and time of a file.
		/// </summary>
		public static string GenerateFileHashValueForImport(string id, long size, DateTime time)
		{
			string text = String.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", id, size, time.ToUniversalTime().Ticks);
			using (var sha1 = SHA1.Create())
			{
				return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)));
			}
		}

		/// <summary>
		/// Commits the changes: writes every table, with the keys, to the library file.
		/// </summary>
		public void Save()
		{
			var tables = Entities;
			Directory.CreateDirectory(DefaultLibraryFolder);
			new XElement("library",
				new XAttribute("lastKey", tables.lastKey),
				tables.drives.Select(item => new XElement("drive",
					new XAttribute("key", item.PKDrive), new XAttribute("rootPath", item.RootPath))),
				tables.folders.Select(item => new XElement("folder",
					new XAttribute("key", item.PKFolder), new XAttribute("drive", item.FKDrive), new XAttribute("path", item.Path))),
				tables.files.Select(item => new XElement("file",
					new XAttribute("key", item.PKFile), new XAttribute("folder", item.FKFolder), new XAttribute("name", item.Name),
					new XAttribute("guid", item.Guid), new XAttribute("size", item.Size),
					new XAttribute("modificationTime", item.ModificationTime), new XAttribute("creationTime", item.CreationTime),
					new XAttribute("width", item.Width), new XAttribute("height", item.Height), new XAttribute("mediaKind", item.MediaKind))),
				tables.slideshows.Select(item => new XElement("slideshow",
					new XAttribute("key", item.PKSlideshow), new XAttribute("name", item.Name), new XAttribute("kind", item.Kind),
					new XAttribute("projectGuid", item.ProjectGuid), new XAttribute("pages", item.Pages),
					item.CreationTime.HasValue ? new XAttribute("creationTime", item.CreationTime.Value) : null,
					item.ModificationTime.HasValue ? new XAttribute("modificationTime", item.ModificationTime.Value) : null)),
				tables.slideshowFiles.Select(item => new XElement("slideshowFile",
					new XAttribute("key", item.PKSlideshowFile), new XAttribute("slideshow", item.FKSlideshow),
					new XAttribute("file", item.FKFile), new XAttribute("position", item.Position))),
				tables.properties.Where(item => item.Value != null).Select(item => new XElement("property",
					new XAttribute("key", item.PKProperty), new XAttribute("scope", item.Scope), new XAttribute("name", item.Name),
					new XAttribute("type", item.Value.GetType().AssemblyQualifiedName),
					new XAttribute("value", Convert.ToString(item.Value, CultureInfo.InvariantCulture)))))
				.Save(LibraryFile);
		}

		/// <summary>
		/// The tables the library file holds; empty ones when there is no file yet.
		/// </summary>
		private static Entities Load()
		{
			var tables = new Entities();
			if (!System.IO.File.Exists(LibraryFile))
			{
				return tables;
			}

			var root = XElement.Load(LibraryFile);
			tables.lastKey = (long)root.Attribute("lastKey");
			tables.drives.AddRange(root.Elements("drive").Select(item => new Drive
			{
				Context = tables, PKDrive = (long)item.Attribute("key"), RootPath = (string)item.Attribute("rootPath")
			}));
			tables.folders.AddRange(root.Elements("folder").Select(item => new Folder
			{
				Context = tables, PKFolder = (long)item.Attribute("key"), FKDrive = (long)item.Attribute("drive"), Path = (string)item.Attribute("path")
			}));
			tables.files.AddRange(root.Elements("file").Select(item => new File
			{
				Context = tables, PKFile = (long)item.Attribute("key"), FKFolder = (long)item.Attribute("folder"), Name = (string)item.Attribute("name"),
				Guid = (string)item.Attribute("guid"), Size = (long)item.Attribute("size"),
				ModificationTime = (DateTime)item.Attribute("modificationTime"), CreationTime = (DateTime)item.Attribute("creationTime"),
				Width = (int)item.Attribute("width"), Height = (int)item.Attribute("height"),
				MediaKind = (MediaKind)Enum.Parse(typeof(MediaKind), (string)item.Attribute("mediaKind"))
			}));
			tables.slideshows.AddRange(root.Elements("slideshow").Select(item => new Slideshow
			{
				Context = tables, PKSlideshow = (long)item.Attribute("key"), Name = (string)item.Attribute("name"), Kind = (int)item.Attribute("kind"),
				ProjectGuid = (Guid)item.Attribute("projectGuid"), Pages = (long)item.Attribute("pages"),
				CreationTime = (DateTime?)item.Attribute("creationTime"), ModificationTime = (DateTime?)item.Attribute("modificationTime")
			}));
			tables.slideshowFiles.AddRange(root.Elements("slideshowFile").Select(item => new SlideshowFile
			{
				Context = tables, PKSlideshowFile = (long)item.Attribute("key"), FKSlideshow = (long)item.Attribute("slideshow"),
				FKFile = (long)item.Attribute("file"), Position = (int)item.Attribute("position")
			}));
			tables.properties.AddRange(root.Elements("property").Select(item => new Property
			{
				Context = tables, PKProperty = (long)item.Attribute("key"), Scope = (string)item.Attribute("scope"), Name = (string)item.Attribute("name"),
				Value = ReadValue(Type.GetType((string)item.Attribute("type"), true), (string)item.Attribute("value"))
			}));
			return tables;
		}

		private static object ReadValue(Type type, string text)
		{
			return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Adds a file on disk to the library (with its folder and drive) and returns its row; a file
		/// the library holds already keeps its row.
		/// </summary>
		public File Import(string path, MediaKind mediaKind, int width, int height)
		{
			var entities = Entities;
			var info = new FileInfo(path);
			string root = System.IO.Path.GetPathRoot(info.FullName);
			var drive = entities.drives.FirstOrDefault(item => item.RootPath == root);
			if (drive == null)
			{
				drive = new Drive { RootPath = root };
				entities.Add(entities.drives, drive, key => drive.PKDrive = key);
			}

			var folder = entities.folders.FirstOrDefault(item => item.Path == info.DirectoryName);
			if (folder == null)
			{
				folder = new Folder { Path = info.DirectoryName, FKDrive = drive.PKDrive };
				entities.Add(entities.folders, folder, key => folder.PKFolder = key);
			}

			var known = entities.files.FirstOrDefault(item => item.FKFolder == folder.PKFolder && item.Name == info.Name);
			if (known != null)
			{
				return known;
			}

			var file = new File
			{
				Name = info.Name,
				FKFolder = folder.PKFolder,
				Guid = System.Guid.NewGuid().ToString(),
				Size = info.Exists ? info.Length : 0,
				ModificationTime = info.Exists ? info.LastWriteTime : DateTime.MinValue,
				CreationTime = info.Exists ? info.CreationTime : DateTime.MinValue,
				Width = width,
				Height = height,
				MediaKind = mediaKind
			};
			entities.Add(entities.files, file, key => file.PKFile = key);
			return file;
		}
	}

	/// <summary>
	/// Lists the files the library changed.
	/// </summary>
	public class MediaLibraryFilesChangedEventArgs : EventArgs
	{
		public MediaLibraryFilesChangedEventArgs(IEnumerable<File> modified, IEnumerable<File> deleted)
		{
			Modified = modified ?? Enumerable.Empty<File>();
			Deleted = deleted ?? Enumerable.Empty<File>();
		}

		public IEnumerable<File> Modified { get; private set; }

		public IEnumerable<File> Deleted { get; private set; }
	}

	/// <summary>
	/// Gives access to a library: every call runs on the library's thread, one after the other.
	/// </summary>
	public class LibraryAdapter
	{
		private readonly MediaLibrary mediaLibrary = new MediaLibrary();
		private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		private readonly TaskQueue taskScheduler = new TaskQueue();
		private readonly Thread thread;

		public LibraryAdapter()
		{
			thread = new Thread(Run) { IsBackground = true, Name = "MediaLibrary" };
			thread.Start();
		}

		/// <summary>
		/// Raised on the library thread when files of the library were changed or deleted.
		/// </summary>
		public event EventHandler<MediaLibraryFilesChangedEventArgs> FilesChanged;

		public TaskQueue TaskScheduler
		{
			get { return taskScheduler; }
		}

		public void Invoke(Action<MediaLibrary> action)
		{
			Invoke<object>(library => { action(library); return null; });
		}

		public TResult Invoke<TResult>(Func<MediaLibrary, TResult> function)
		{
			if (Thread.CurrentThread == thread)
			{
				return function(mediaLibrary);
			}

			TResult result = default(TResult);
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				queue.Add(() =>
				{
					try
					{
						result = function(mediaLibrary);
					}
					catch (Exception ex)
					{
						error = ex;
					}
					finally
					{
						done.Set();
					}
				});
				done.Wait();
			}

			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}

			return result;
		}

		public TResult Invoke<TResult>(Func<MediaLibrary, TResult> function, DispatcherPriority priority)
		{
			return Invoke(function);
		}

		public void BeginInvoke(Action<MediaLibrary> action)
		{
			queue.Add(() => action(mediaLibrary));
		}

		public void BeginInvoke(DispatcherPriority priority, Action<MediaLibrary> action)
		{
			BeginInvoke(action);
		}

		public void BeginInvoke<TState>(TState state, Action<MediaLibrary, TState> action)
		{
			queue.Add(() => action(mediaLibrary, state));
		}

		/// <summary>
		/// Tells the library's users that files changed, as the library's file watcher does.
		/// </summary>
		public void ReportFilesChanged(IEnumerable<File> modified, IEnumerable<File> deleted)
		{
			BeginInvoke(library =>
			{
				var handler = FilesChanged;
				if (handler != null)
				{
					handler(library, new MediaLibraryFilesChangedEventArgs(modified, deleted));
				}
			});
		}

		private void Run()
		{
			foreach (var action in queue.GetConsumingEnumerable())
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
				}
			}
		}
	}
}
