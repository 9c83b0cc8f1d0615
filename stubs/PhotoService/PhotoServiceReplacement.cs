// Stand-in for the photo vendor's services, which can't be had here: a small HTTP server on
// localhost that keeps orders, uploaded assets and failure reports in memory. It serves the paths
// the plug-in and the designer module call: the photo service (orders, uploads, missing assets,
// default project, countries, error reports), the e-commerce bridge (the checkout gateway, the module
// files and their minimum versions, the inventory versions) and the localized country list.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace PhotoService.Replacement
{
	/// <summary>
	/// An order as the vendor keeps it: the assets it needs, by asset id, and those uploaded.
	/// </summary>
	public class VendorOrder
	{
		public VendorOrder(string id, string country, IDictionary<string, string> assets)
		{
			Id = id;
			Country = country;
			Assets = assets;
			Expires = DateTime.Now.AddDays(14);
			UploadedAssets = new ConcurrentDictionary<string, byte[]>();
		}

		public string Id { get; private set; }

		public string Country { get; private set; }

		/// <summary>
		/// Asset id to the asset's file name in the project.
		/// </summary>
		public IDictionary<string, string> Assets { get; private set; }

		public DateTime Expires { get; set; }

		public ConcurrentDictionary<string, byte[]> UploadedAssets { get; private set; }

		public IEnumerable<string> MissingAssets
		{
			get { return Assets.Keys.Where(id => !UploadedAssets.ContainsKey(id)).ToList(); }
		}
	}

	public sealed class PhotoServiceReplacement : IDisposable
	{
		private static readonly XNamespace ArraysNamespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";
		private readonly HttpListener listener = new HttpListener();
		private readonly ConcurrentDictionary<string, VendorOrder> orders = new ConcurrentDictionary<string, VendorOrder>();
		private readonly ConcurrentQueue<string> errorReports = new ConcurrentQueue<string>();
		private int lastOrderId;

		public PhotoServiceReplacement(int port)
		{
			BaseAddress = String.Format(CultureInfo.InvariantCulture, "http://localhost:{0}", port);
			listener.Prefixes.Add(BaseAddress + "/");
			SupportedCountries = new[] { "DE", "GB", "US", "FR", "IT", "ES", "NL", "AT", "CH" };
			ClientAppId = "MediaHub";
			ClientMinVersion = "0.0.0.0";
		}

		/// <summary>
		/// The address the plug-in's PhotoServicesHostUrl and RestMyNeroServiceUrl settings point at.
		/// </summary>
		public string BaseAddress { get; private set; }

		public IEnumerable<string> SupportedCountries { get; set; }

		/// <summary>
		/// The application id that minversions.xml gives a lowest version for.
		/// </summary>
		public string ClientAppId { get; set; }

		/// <summary>
		/// The lowest client version that minversions.xml allows.
		/// </summary>
		public string ClientMinVersion { get; set; }

		public ConcurrentDictionary<string, VendorOrder> Orders
		{
			get { return orders; }
		}

		public IEnumerable<string> ErrorReports
		{
			get { return errorReports; }
		}

		/// <summary>
		/// Serves on the port of the first argument (8765 without one); a second argument is the lowest
		/// client version that minversions.xml answers.
		/// </summary>
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? Int32.Parse(args[0], CultureInfo.InvariantCulture) : 8765;
			using (var service = new PhotoServiceReplacement(port))
			{
				if (args.Length > 1)
				{
					service.ClientMinVersion = args[1];
				}

				service.Start();
				Console.WriteLine("Photo service replacement at {0}; press Enter to stop.", service.BaseAddress);
				Console.ReadLine();
			}
		}

		public void Start()
		{
			listener.Start();
			var thread = new Thread(Listen) { IsBackground = true, Name = "PhotoServiceReplacement" };
			thread.Start();
		}

		/// <summary>
		/// Creates an order for the assets (asset id to file name), as the checkout does.
		/// </summary>
		public VendorOrder CreateOrder(string country, IDictionary<string, string> assets)
		{
			string id = Interlocked.Increment(ref lastOrderId).ToString("D6", CultureInfo.InvariantCulture);
			var order = new VendorOrder(id, country, assets);
			orders[id] = order;
			return order;
		}

		public void Dispose()
		{
			if (listener.IsListening)
			{
				listener.Stop();
			}

			listener.Close();
		}

		private void Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}

				ThreadPool.QueueUserWorkItem(state => Serve((HttpListenerContext)state), context);
			}
		}

		private void Serve(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			response.KeepAlive = false;
			try
			{
				string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
				byte[] reply = Route(request, path);
				if (reply == null)
				{
					response.StatusCode = (int)HttpStatusCode.NotFound;
				}
				else
				{
					response.ContentLength64 = reply.Length;
					response.OutputStream.Write(reply, 0, reply.Length);
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex);
				response.StatusCode = (int)HttpStatusCode.InternalServerError;
			}
			finally
			{
				response.Close();
			}
		}

		private byte[] Route(HttpListenerRequest request, string[] path)
		{
			string method = request.HttpMethod;
			if (path.Length >= 2 && path[0] == "PhotoService")
			{
				string[] rest = path.Skip(1).ToArray();
				VendorOrder order;
				switch (rest[0])
				{
					case "orders":
						if (method == "GET" && rest.Length == 4 && orders.TryGetValue(rest[1], out order))
						{
							return Text(OrderInfo(order).ToString());
						}

						if (method == "DELETE" && rest.Length == 2 && orders.TryRemove(rest[1], out order))
						{
							return new byte[0];
						}

						return null;
					case "upload":
						if (method == "POST" && rest.Length == 3 && orders.TryGetValue(rest[1], out order) && order.Assets.ContainsKey(rest[2]))
						{
							order.UploadedAssets[rest[2]] = ReadBody(request);
							return new byte[0];
						}

						return null;
					case "assets":
						if (method == "GET" && rest.Length == 3 && rest[1] == "missing" && orders.TryGetValue(rest[2], out order))
						{
							return Text(Strings(order.MissingAssets).ToString());
						}

						return null;
					case "projects":
						return method == "GET" && rest.Length == 3 && rest[1] == "default" ? Text(DefaultProject().ToString()) : null;
					case "countries":
						return method == "GET" ? Text(Strings(SupportedCountries).ToString()) : null;
					case "errors":
						if (method == "POST")
						{
							errorReports.Enqueue(Encoding.UTF8.GetString(ReadBody(request)));
							return new byte[0];
						}

						return null;
				}
			}

			if (path.Length >= 2 && path[0] == "ECommerceBridge")
			{
				if (method == "POST" && path[1] == "Gateway.aspx" && request.QueryString["action"] == "addToCart")
				{
					var project = XDocument.Parse(Encoding.UTF8.GetString(ReadBody(request)));
					return Text(Checkout(project, request.QueryString["country"]).Id);
				}

				if (method == "GET" && path[1] == "Modules" && path.Length == 3)
				{
					return path[2] == "minversions.xml"
						? Text(new XElement("MinVersions", new XElement("Client", new XAttribute("appId", ClientAppId), new XAttribute("minversion", ClientMinVersion))).ToString())
						: Encoding.ASCII.GetBytes("module " + path[2]);
				}

				if (method == "GET" && path[1] == "Inventory" && path.Length == 4 && path[3] == "version.txt")
				{
					return Text(path[2] + " inventory 1.0");
				}

				return null;
			}

			if (method == "GET" && path.Length == 2 && path[0] == "photo-products" && path[1] == "Start.aspx")
			{
				return Text(CataloguePage());
			}

			if (method == "GET" && path.Length == 1 && path[0] == "weblink")
			{
				return Text("<html><body>Help page " + WebUtility.HtmlEncode(request.QueryString["id"]) + "</body></html>");
			}

			if (method == "GET" && path.Length == 2 && path[0] == "item" && path[1] == "country")
			{
				return Text(CountryLabels(request.Headers["Accept-Language"]).ToString());
			}

			return null;
		}

		/// <summary>
		/// An order for the photos the project uses, each photo one asset.
		/// </summary>
		private VendorOrder Checkout(XDocument project, string country)
		{
			var fileNames = project.Descendants().Where(element => element.Name.LocalName == "photoElement")
				.Select(element => (string)element.Attribute("fileName"))
				.Where(name => !String.IsNullOrEmpty(name))
				.Distinct()
				.ToList();
			var assets = fileNames.Select((name, index) => new { Id = "asset" + (index + 1).ToString(CultureInfo.InvariantCulture), Name = name })
				.ToDictionary(asset => asset.Id, asset => asset.Name);
			return CreateOrder(country, assets);
		}

		private XElement OrderInfo(VendorOrder order)
		{
			return new XElement("AssetAndOrderInfo",
				new XElement("UploadUrl", BaseAddress + "/PhotoService/upload/" + order.Id + "/{0}"),
				new XElement("AssetList", order.Assets.Select(asset => new XElement("KeyValuePair", new XElement("Key", asset.Key), new XElement("Value", asset.Value)))),
				new XElement("Expires", order.Expires.ToString("s", CultureInfo.InvariantCulture)),
				new XElement("PhotoOrderPostParams", new XElement("ORDER", new XAttribute("value", order.Id))));
		}

		private static XElement Strings(IEnumerable<string> values)
		{
			return new XElement(ArraysNamespace + "ArrayOfstring", values.Select(value => new XElement(ArraysNamespace + "string", value)));
		}

		/// <summary>
		/// The supported countries with their names in the asked language.
		/// </summary>
		private XElement CountryLabels(string language)
		{
			var uiCulture = Thread.CurrentThread.CurrentUICulture;
			try
			{
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(String.IsNullOrEmpty(language) ? "en" : language);
			}
			catch (CultureNotFoundException)
			{
			}

			try
			{
				return new XElement("items", SupportedCountries.Select(code =>
					new XElement("item", new XElement("value", code.ToLowerInvariant()), new XElement("label", new RegionInfo(code).DisplayName))).ToList());
			}
			finally
			{
				Thread.CurrentThread.CurrentUICulture = uiCulture;
			}
		}

		/// <summary>
		/// The template of an instant photo book: a cover with a title and two photos, and ten sheets
		/// of pages with a photo each.
		/// </summary>
		private static XElement DefaultProject()
		{
			XNamespace model = "Mediaclip.Photobook.Model";
			XNamespace collage = "Mediaclip.Modules.Model.Collage";
			XNamespace instant = "com.nero.kwikmedia.instantbook";
			return new XElement(model + "photobook",
				new XAttribute(XNamespace.Xmlns + "nk", instant),
				new XAttribute(instant + "sheetCount", "10"),
				new XAttribute(instant + "coverPhotosCount", "2"),
				new XAttribute("productId", "photobook-a4"),
				new XAttribute("themeUrl", "themes/instant"),
				new XElement(model + "printableCover", new XElement(collage + "textElement", new XAttribute("text", String.Empty))),
				new XElement(model + "coverPhotos"),
				new XElement(model + "bookPhotos"),
				Enumerable.Range(1, 24).Select(page => new XElement(model + "page",
					new XElement(collage + "photoElement", new XAttribute("fileName", String.Empty), new XAttribute("width", "800"), new XAttribute("height", "600")))));
		}

		/// <summary>
		/// The product catalogue: a country choice and a product of each kind; the page calls the
		/// plug-in through window.external.
		/// </summary>
		private string CataloguePage()
		{
			var page = new StringBuilder("<html><body><h1>Photo products</h1><p><select onchange=\"window.external.OnCountrySelected(this.value)\">");
			foreach (var code in SupportedCountries)
			{
				page.AppendFormat(CultureInfo.InvariantCulture, "<option value=\"{0}\">{1}</option>", code.ToLowerInvariant(), code);
			}

			page.Append("</select></p>");
			var products = new[] { new { Type = 0, Id = "photobook-a4", Name = "Photo book" }, new { Type = 1, Id = "calendar-a3", Name = "Calendar" }, new { Type = 2, Id = "card-folded", Name = "Greeting card" } };
			foreach (var product in products)
			{
				page.AppendFormat(CultureInfo.InvariantCulture,
					"<p><button onclick=\"window.external.OnProductSelected({0}, '{1}', 'themes/{1}')\">{2}</button></p>", product.Type, product.Id, product.Name);
			}

			return page.Append("</body></html>").ToString();
		}

		private static byte[] Text(string text)
		{
			return Encoding.UTF8.GetBytes(text);
		}

		/// <summary>
		/// Reads as many bytes as the request announces, and no further.
		/// </summary>
		private static byte[] ReadBody(HttpListenerRequest request)
		{
			var body = new byte[request.ContentLength64];
			int read = 0;
			while (read < body.Length)
			{
				int count = request.InputStream.Read(body, read, body.Length - read);
				if (count == 0)
				{
					throw new EndOfStreamException("The request ended before its announced length.");
				}

				read += count;
			}

			return body;
		}
	}
}
