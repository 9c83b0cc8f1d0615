// Stand-in for the designer module's project readers (Mediaclip.Modules.Flash.ExternalInterface.Readers):
// they read a project document (project.xml) of a photo book, calendar or greeting card.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Mediaclip.Modules.Flash.ExternalInterface.Readers
{
	/// <summary>
	/// What the host reads from a project document.
	/// </summary>
	public interface IProjectReader
	{
		/// <summary>
		/// The document's text.
		/// </summary>
		string Document { get; }

		/// <summary>
		/// The file names of the photos placed on the pages.
		/// </summary>
		IEnumerable<string> Photos { get; }

		/// <summary>
		/// The file names of the photos the module fills the pages with.
		/// </summary>
		IEnumerable<string> AutofillPhotos { get; }

		string ProductId { get; }

		string ThemeUrl { get; }
	}

	/// <summary>
	/// Reads a project document: its root element names the product, its "page" elements are the pages,
	/// the fileName attributes of its photo elements the placed photos, the "photo" elements of its photo
	/// lists the autofill photos; productId and themeUrl are attributes of the root.
	/// </summary>
	public abstract class ProjectReaderBase : IProjectReader
	{
		private readonly XDocument document;

		protected ProjectReaderBase(string document, XDocument parsed)
		{
			Document = document;
			this.document = parsed;
		}

		public string Document { get; private set; }

		public IEnumerable<string> Photos
		{
			get
			{
				return document.Descendants().Where(element => element.Name.LocalName == "photoElement")
					.Select(element => (string)element.Attribute("fileName"))
					.Where(name => !String.IsNullOrEmpty(name))
					.ToList();
			}
		}

		public IEnumerable<string> AutofillPhotos
		{
			get
			{
				return document.Descendants().Where(element => element.Name.LocalName == "photo")
					.Select(element => element.Value)
					.Where(name => !String.IsNullOrEmpty(name))
					.ToList();
			}
		}

		public string ProductId
		{
			get { return (string)document.Root.Attribute("productId"); }
		}

		public string ThemeUrl
		{
			get { return (string)document.Root.Attribute("themeUrl"); }
		}

		public long Pages
		{
			get { return document.Descendants().LongCount(element => element.Name.LocalName == "page"); }
		}
	}

	public class PhotobookProjectReader : ProjectReaderBase
	{
		public PhotobookProjectReader(string document, XDocument parsed)
			: base(document, parsed)
		{
		}
	}

	public abstract class CalendarProjectReaderBase : ProjectReaderBase
	{
		protected CalendarProjectReaderBase(string document, XDocument parsed)
			: base(document, parsed)
		{
		}
	}

	public class CalendarProjectReader : CalendarProjectReaderBase
	{
		public CalendarProjectReader(string document, XDocument parsed)
			: base(document, parsed)
		{
		}
	}

	public class GreetingCardProjectReader : ProjectReaderBase
	{
		public GreetingCardProjectReader(string document, XDocument parsed)
			: base(document, parsed)
		{
		}
	}

	public static class ProjectReaderFactory
	{
		/// <summary>
		/// The reader for the document's product; XmlException when it is not a project document.
		/// </summary>
		public static IProjectReader Create(string document)
		{
			var parsed = XDocument.Parse(document);
			switch (parsed.Root.Name.LocalName)
			{
				case "photobook":
					return new PhotobookProjectReader(document, parsed);
				case "calendar":
					return new CalendarProjectReader(document, parsed);
				case "greetingCard":
					return new GreetingCardProjectReader(document, parsed);
				default:
					throw new XmlException("Not a project document: " + parsed.Root.Name);
			}
		}
	}
}
