// Stand-in for the designer module (Mediaclip.Modules.Flash.ExternalInterface): a plain WinForms control
// with the module's configuration, calls and events, and no Flash and no rendering. It keeps the
// project document and the photos it was given, gives each selected photo that no page shows a page,
// and offers the module's user actions as buttons; its checkout posts the project to the gateway,
// which answers the new order's id.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Mediaclip.Modules.Flash.ExternalInterface.Model;
using Mediaclip.Modules.Flash.ExternalInterface.Readers;

namespace Mediaclip.Modules.Flash.ExternalInterface.Model
{
	/// <summary>
	/// A photo as the module knows it.
	/// </summary>
	public class Photo
	{
		public string Filename { get; set; }

		public string OriginalFilename { get; set; }

		public string UrlWeb { get; set; }

		public string UrlThumb { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public DateTime DateTaken { get; set; }

		public bool AllowRotation { get; set; }
	}
}

namespace Mediaclip.Modules.Flash.ExternalInterface
{
	/// <summary>
	/// What the host hands the module when it starts.
	/// </summary>
	public class InitialParameters
	{
		public bool EnableAddPhotosToSelectionButton { get; set; }

		public bool EnableSelectPhotosButton { get; set; }

		public Photo[] DefaultAutofillPhotoSelection { get; set; }

		public string ProjectSaveDocument { get; set; }
	}

	public class ModuleInitToken
	{
		private readonly Action<InitialParameters> complete;

		internal ModuleInitToken(Action<InitialParameters> complete)
		{
			this.complete = complete;
		}

		public void Complete(InitialParameters initialParameters)
		{
			complete(initialParameters);
		}
	}

	public class ModuleInitEventArgs : EventArgs
	{
		private readonly ModuleInitToken token;

		internal ModuleInitEventArgs(ModuleInitToken token)
		{
			this.token = token;
		}

		public ModuleInitToken WaitForComplete()
		{
			return token;
		}
	}

	public class ModuleGetPhotoNodesEventArgs : EventArgs
	{
		private readonly Action<Photo[]> complete;

		internal ModuleGetPhotoNodesEventArgs(Action<Photo[]> complete)
		{
			this.complete = complete;
		}

		public void Complete(Photo[] photos)
		{
			complete(photos);
		}
	}

	public class ModuleGetPhotoItemsEventArgs : EventArgs
	{
		private readonly Action<Photo[]> complete;

		internal ModuleGetPhotoItemsEventArgs(IEnumerable<string> fileNames, Action<Photo[]> complete)
		{
			FileNames = fileNames;
			this.complete = complete;
		}

		public IEnumerable<string> FileNames { get; private set; }

		public void Complete(Photo[] photos)
		{
			complete(photos);
		}
	}

	public class ModuleLoadImageToken
	{
		private readonly Action<string> complete;
		private readonly Action<string> error;

		internal ModuleLoadImageToken(Action<string> complete, Action<string> error)
		{
			this.complete = complete;
			this.error = error;
		}

		public void Complete(string url)
		{
			complete(url);
		}

		public void Error(string message)
		{
			error(message);
		}
	}

	public class ModuleLoadImageEventArgs : EventArgs
	{
		private readonly ModuleLoadImageToken token;

		internal ModuleLoadImageEventArgs(string url, ModuleLoadImageToken token)
		{
			Url = url;
			this.token = token;
		}

		public string Url { get; private set; }

		public void Complete(string url)
		{
			token.Complete(url);
		}

		public void Error(string message)
		{
			token.Error(message);
		}

		public ModuleLoadImageToken WaitForComplete()
		{
			return token;
		}
	}

	public class ModuleCreateLocalSaveDocumentCompleteEventArgs : EventArgs
	{
		internal ModuleCreateLocalSaveDocumentCompleteEventArgs(IProjectReader projectReader, byte[] thumbnail)
		{
			ProjectReader = projectReader;
			Thumbnail = thumbnail;
		}

		public IProjectReader ProjectReader { get; private set; }

		public byte[] Thumbnail { get; private set; }
	}

	public class ModuleAddToCartCompleteEventArgs : EventArgs
	{
		internal ModuleAddToCartCompleteEventArgs(string result)
		{
			Result = result;
		}

		/// <summary>
		/// The id of the order the checkout created.
		/// </summary>
		public string Result { get; private set; }
	}

	public class ModuleEditPhotoEventArgs : EventArgs
	{
		internal ModuleEditPhotoEventArgs(string filename)
		{
			Filename = filename;
		}

		public string Filename { get; private set; }
	}

	public class ModuleErrorEventArgs : EventArgs
	{
		internal ModuleErrorEventArgs(string message, string details)
		{
			Message = message;
			Details = details;
		}

		public string Message { get; private set; }

		public string Details { get; private set; }
	}

	public class ModuleControlErrorEventArgs : EventArgs
	{
		internal ModuleControlErrorEventArgs(string message, string details)
		{
			Message = message;
			Details = details;
		}

		public string Message { get; private set; }

		public string Details { get; private set; }
	}

	public class ModuleTrackPageViewEventArgs : EventArgs
	{
		internal ModuleTrackPageViewEventArgs(string moduleName, string pageName, string themeUrl)
		{
			ModuleName = moduleName;
			PageName = pageName;
			ThemeUrl = themeUrl;
		}

		public string ModuleName { get; private set; }

		public string PageName { get; private set; }

		public string ThemeUrl { get; private set; }
	}

	public class ModuleSaveEventArgs : EventArgs
	{
	}

	public class ModuleSelectPhotosEventArgs : EventArgs
	{
	}

	public class ModuleAddPhotosToSelectionEventArgs : EventArgs
	{
	}

	public class ModuleCloseCompleteEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The designer module's control.
	/// </summary>
	public class ModuleControl : UserControl
	{
		private const string ExternalPrefix = "{external}";
		private readonly List<Photo> selection = new List<Photo>();
		private readonly List<Photo> rootAlbum = new List<Photo>();
		private readonly ListBox photoList = new ListBox { Dock = DockStyle.Fill };
		private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
		private XDocument document;
		private int lockCount;
		private bool isLoaded;

		public ModuleControl()
		{
			AddButton("Select photos", () => Raise(ModuleSelectPhotos, new ModuleSelectPhotosEventArgs()));
			AddButton("Add photos", () => Raise(ModuleAddPhotosToSelection, new ModuleAddPhotosToSelectionEventArgs()));
			AddButton("Edit photo", EditSelectedPhoto);
			AddButton("Save", () => Raise(ModuleSave, new ModuleSaveEventArgs()));
			AddButton("Order", AddToCart);
			Controls.Add(photoList);
			Controls.Add(buttons);
			UpdateState();
		}

		public event EventHandler<ModuleInitEventArgs> ModuleInit;

		public event EventHandler<ModuleGetPhotoNodesEventArgs> ModuleGetPhotoNodes;

		public event EventHandler<ModuleGetPhotoItemsEventArgs> ModuleGetPhotoItems;

		public event EventHandler<ModuleSaveEventArgs> ModuleSave;

		public event EventHandler<ModuleAddPhotosToSelectionEventArgs> ModuleAddPhotosToSelection;

		public event EventHandler<ModuleSelectPhotosEventArgs> ModuleSelectPhotos;

		public event EventHandler<ModuleEditPhotoEventArgs> ModuleEditPhoto;

		public event EventHandler<ModuleAddToCartCompleteEventArgs> ModuleAddToCartComplete;

		public event EventHandler<ModuleTrackPageViewEventArgs> ModuleTrackPageView;

		public event EventHandler<ModuleControlErrorEventArgs> ModuleControlError;

		public event EventHandler<ModuleErrorEventArgs> ModuleError;

		public event EventHandler<ModuleCloseCompleteEventArgs> ModuleCloseComplete;

		public event EventHandler<ModuleLoadImageEventArgs> ModuleLoadImage;

		public event EventHandler<ModuleCreateLocalSaveDocumentCompleteEventArgs> ModuleCreateLocalSaveDocumentComplete;

		public bool StartAutomatically { get; set; }

		public string Culture { get; set; }

		/// <summary>
		/// "normal" to edit, "orderOnly" to check out, "viewOnly" to play.
		/// </summary>
		public string AppMode { get; set; }

		public string Country { get; set; }

		public string GatewayUrl { get; set; }

		public string LauncherPath { get; set; }

		public string ModulePath { get; set; }

		public string Flags { get; set; }

		public string ProductId { get; set; }

		public string ThemeUrl { get; set; }

		public string FlashVars
		{
			get
			{
				return String.Format(CultureInfo.InvariantCulture,
					"culture={0}&appMode={1}&country={2}&gatewayUrl={3}&launcherPath={4}&modulePath={5}&flags={6}&productId={7}&themeUrl={8}",
					Culture, AppMode, Country, GatewayUrl, LauncherPath, ModulePath, Flags, ProductId, ThemeUrl);
			}
		}

		private string ModuleName
		{
			get { return ModulePath == null ? String.Empty : Path.GetFileNameWithoutExtension(new Uri(ModulePath).LocalPath); }
		}

		/// <summary>
		/// Starts the module: asks the host for its initial parameters, then for the photos of its album.
		/// </summary>
		public void LoadModule()
		{
			if (InvokedOnOwnThread(LoadModule))
			{
				return;
			}

			var token = new ModuleInitToken(parameters =>
			{
				selection.Clear();
				selection.AddRange(parameters.DefaultAutofillPhotoSelection ?? new Photo[0]);
				document = String.IsNullOrEmpty(parameters.ProjectSaveDocument) ? null : XDocument.Parse(parameters.ProjectSaveDocument);
				isLoaded = true;
				Raise(ModuleTrackPageView, new ModuleTrackPageViewEventArgs(ModuleName, AppMode == "normal" ? "editor" : AppMode, ThemeUrl));
				ReloadAlbums();
			});
			Raise(ModuleInit, new ModuleInitEventArgs(token));
		}

		public void UnloadModule()
		{
			if (InvokedOnOwnThread(UnloadModule))
			{
				return;
			}

			isLoaded = false;
			Raise(ModuleCloseComplete, new ModuleCloseCompleteEventArgs());
		}

		public void LockModule()
		{
			lockCount++;
			UpdateState();
		}

		public void UnlockModule()
		{
			if (lockCount > 0)
			{
				lockCount--;
			}

			UpdateState();
		}

		/// <summary>
		/// Asks the host again for the photos of the module's album.
		/// </summary>
		public void ReloadAlbums()
		{
			if (InvokedOnOwnThread(ReloadAlbums))
			{
				return;
			}

			Raise(ModuleGetPhotoNodes, new ModuleGetPhotoNodesEventArgs(photos =>
			{
				rootAlbum.Clear();
				rootAlbum.AddRange(photos ?? new Photo[0]);
				UpdateState();
				foreach (var photo in rootAlbum.Where(photo => photo.UrlThumb != null && photo.UrlThumb.StartsWith(ExternalPrefix, StringComparison.Ordinal)))
				{
					LoadThumbnail(photo);
				}
			}));
		}

		/// <summary>
		/// Asks the host for a thumbnail that isn't made yet, as the module does to show it.
		/// </summary>
		private void LoadThumbnail(Photo photo)
		{
			var token = new ModuleLoadImageToken(url => photo.UrlThumb = url, message => System.Diagnostics.Trace.TraceWarning("Thumbnail {0} not loaded: {1}", photo.UrlThumb, message));
			Raise(ModuleLoadImage, new ModuleLoadImageEventArgs(photo.UrlThumb, token));
		}

		public string[] GetPhotoSelectionFilenames()
		{
			return selection.Select(photo => photo.Filename).ToArray();
		}

		public string[] GetRootAlbumPhotoFilenames()
		{
			return rootAlbum.Select(photo => photo.Filename).Union(GetPhotoSelectionFilenames()).ToArray();
		}

		public void AddPhotosToSelection(Photo[] photos)
		{
			foreach (var photo in photos.Where(photo => selection.All(item => item.Filename != photo.Filename)))
			{
				selection.Add(photo);
			}

			UpdateState();
		}

		/// <summary>
		/// Takes the photo in place of the one with the old file name, in the selection and the project.
		/// </summary>
		public void UpdatePhoto(Photo photo, string oldFilename)
		{
			int index = selection.FindIndex(item => item.Filename == oldFilename);
			if (index >= 0)
			{
				selection[index] = photo;
			}

			RenameInDocument(oldFilename, photo.Filename);
			UpdateState();
		}

		public void RemovePhoto(string filename)
		{
			selection.RemoveAll(item => item.Filename == filename);
			rootAlbum.RemoveAll(item => item.Filename == filename);
			RenameInDocument(filename, String.Empty);
			UpdateState();
		}

		/// <summary>
		/// Hands the host a reader over the project document, with a blank cover thumbnail. Selected
		/// photos that no page shows yet get a page each.
		/// </summary>
		public void CreateLocalSaveDocument()
		{
			if (InvokedOnOwnThread(CreateLocalSaveDocument))
			{
				return;
			}

			if (document == null)
			{
				document = CreateDocument();
			}

			XNamespace collage = "Mediaclip.Modules.Model.Collage";
			var model = document.Root.Name.Namespace;
			var placed = new HashSet<string>(document.Descendants().Attributes("fileName").Select(attribute => attribute.Value));
			foreach (var photo in selection.Where(photo => !placed.Contains(photo.Filename)))
			{
				document.Root.Add(new XElement(model + "page",
					new XElement(collage + "photoElement",
						new XAttribute("fileName", photo.Filename),
						new XAttribute("width", photo.Width),
						new XAttribute("height", photo.Height))));
			}

			string text = document.ToString();
			Raise(ModuleCreateLocalSaveDocumentComplete, new ModuleCreateLocalSaveDocumentCompleteEventArgs(ProjectReaderFactory.Create(text), CreateThumbnail()));
		}

		/// <summary>
		/// A new project of the module's product, without pages.
		/// </summary>
		private XDocument CreateDocument()
		{
			string kind = ModuleName.StartsWith("Calendar", StringComparison.Ordinal) ? "Calendar"
				: ModuleName.StartsWith("GreetingCard", StringComparison.Ordinal) ? "GreetingCard" : "Photobook";
			XNamespace model = "Mediaclip." + kind + ".Model";
			string rootName = kind == "GreetingCard" ? "greetingCard" : kind.ToLowerInvariant();
			return new XDocument(new XElement(model + rootName,
				new XAttribute("productId", String.IsNullOrEmpty(ProductId) ? ModuleName : ProductId),
				new XAttribute("themeUrl", String.IsNullOrEmpty(ThemeUrl) ? "themes/default" : ThemeUrl)));
		}

		private void RenameInDocument(string oldFilename, string newFilename)
		{
			if (document == null)
			{
				return;
			}

			foreach (var attribute in document.Descendants().Attributes("fileName").Where(attribute => attribute.Value == oldFilename))
			{
				attribute.Value = newFilename;
			}

			foreach (var element in document.Descendants().Where(element => element.Name.LocalName == "photo" && element.Value == oldFilename).ToList())
			{
				if (String.IsNullOrEmpty(newFilename))
				{
					element.Remove();
				}
				else
				{
					element.Value = newFilename;
				}
			}
		}

		private static byte[] CreateThumbnail()
		{
			using (var bitmap = new Bitmap(160, 120))
			using (var stream = new MemoryStream())
			{
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
				}

				bitmap.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		private void EditSelectedPhoto()
		{
			var photo = photoList.SelectedItem as string ?? GetPhotoSelectionFilenames().FirstOrDefault();
			if (photo != null)
			{
				Raise(ModuleEditPhoto, new ModuleEditPhotoEventArgs(photo));
			}
		}

		/// <summary>
		/// Checks out: posts the project document to the gateway, which creates the order and answers its id.
		/// </summary>
		private void AddToCart()
		{
			try
			{
				if (document == null)
				{
					document = CreateDocument();
				}

				using (var client = new WebClient())
				{
					client.Headers[HttpRequestHeader.ContentType] = "text/xml";
					client.Encoding = Encoding.UTF8;
					string address = GatewayUrl + "?action=addToCart&country=" + Uri.EscapeDataString(Country ?? String.Empty);
					string orderId = client.UploadString(address, document.ToString());
					Raise(ModuleAddToCartComplete, new ModuleAddToCartCompleteEventArgs(orderId.Trim()));
				}
			}
			catch (WebException ex)
			{
				Raise(ModuleError, new ModuleErrorEventArgs("Checkout failed.", ex.ToString()));
			}
		}

		private void AddButton(string text, Action action)
		{
			var button = new Button { Text = text, AutoSize = true };
			button.Click += (sender, e) => action();
			buttons.Controls.Add(button);
		}

		private void UpdateState()
		{
			buttons.Enabled = isLoaded && lockCount == 0;
			foreach (Control button in buttons.Controls)
			{
				button.Visible = button.Text == "Order" ? AppMode == "orderOnly" : AppMode == "normal";
			}

			photoList.DataSource = GetRootAlbumPhotoFilenames();
		}

		/// <summary>
		/// Carries a call that raises events out on the control's own thread when it is made from
		/// another one, as the module does, so its events reach the host there. Answers false on
		/// the control's own thread.
		/// </summary>
		private bool InvokedOnOwnThread(Action call)
		{
			if (!InvokeRequired)
			{
				return false;
			}

			Invoke(call);
			return true;
		}

		private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
		{
			if (handler != null)
			{
				handler(this, e);
			}
		}
	}
}
