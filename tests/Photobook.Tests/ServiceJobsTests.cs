/*
 * Exercises the vendor jobs against the replacement service; reading TestEnvironment.Service is
 * what points the settings at it. The tests download the designer binaries with their
 * fingerprints, and make one download fail by putting a directory at its target path. A failure
 * report is sent and awaited at the service, and the catalogue country is saved only when the
 * vendor supports it, while an unsupported one sets the view model offline.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Elnolin.Plugins.Photobook.Models;
using Elnolin.Plugins.Photobook.Properties;
using Elnolin.Plugins.Photobook.ViewModels;
using Xunit;

namespace Elnolin.Plugins.Photobook.Tests
{
	/// <summary>
	/// The jobs that talk to the photo vendor besides the order: the designer's files, the failure
	/// report and the country the catalogue page picks.
	/// </summary>
	public class ServiceJobsTests
	{
		[Fact]
		public void DesignerFilesAreDownloadedFromTheVendorWithTheirFingerprints()
		{
			var unused = TestEnvironment.Service;

			MediaClipBinaries.DownloadFlashFiles();

			var fingerprints = MediaClipBinaries.Fingerprints.ToList();
			Assert.Equal(5, fingerprints.Count);
			Assert.All(fingerprints, fingerprint => Assert.Equal(40, fingerprint.HashString.Length));
		}

		[Fact]
		public void ADesignerFileThatCannotBeWrittenFailsItsDownload()
		{
			var unused = TestEnvironment.Service;
			// Read in a lambda, so that the binaries' addresses are taken once the settings point at the replacement.
			Func<MediaClipBinary> versionTxt = () => MediaClipBinary.AmerVersionTxt;
			// A directory at the target path makes writing the file fail; the finally block
			// removes it so later tests can download that file.
			Directory.CreateDirectory(versionTxt().LocalFile.FullName);
			try
			{
				var download = Task.Run(() => versionTxt().Download());

				// The wait handle bounds the wait, and IsFaulted shows the failure surfaces as the
				// task's exception.
				Assert.True(((IAsyncResult)download).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)));
				Assert.True(download.IsFaulted);
			}
			finally
			{
				Directory.Delete(versionTxt().LocalFile.FullName);
			}
		}

		[Fact]
		public void FailureReportReachesTheService()
		{
			var service = TestEnvironment.Service;
			var report = new FailureInformation { AppId = "MediaHub", MediaClipMessage = "Module crashed", MediaClipDetails = "at page 3" };

			// The report may reach the service after Send returns, so the service's reports are
			// polled for up to ten seconds.
			report.Send();

			for (int wait = 0; wait < 100 && !service.ErrorReports.Any(); wait++)
			{
				Thread.Sleep(100);
			}

			var sent = XElement.Parse(service.ErrorReports.Single());
			Assert.Contains("Module crashed", sent.ToString());
			Assert.Contains("MediaHub", sent.ToString());
		}

		[Fact]
		public void CatalogueCountryIsSavedOnlyWhenTheVendorSupportsIt()
		{
			var unused = TestEnvironment.Service;
			var viewModel = new PhotobookProductSelectionViewModel(new Lazy<PhotobookBrowsingViewModel>(() => null), new Lazy<ProjectBrowsingViewModel>(() => null));
			var page = new ScriptObject(viewModel);

			// An unsupported code switches the view model offline and leaves the saved region
			// untouched; a supported code is stored as given, in lower case.
			page.OnCountrySelected("XX");
			Assert.True(viewModel.IsOffline);
			Assert.NotEqual("XX", Settings.Default.Region);

			page.OnCountrySelected("fr");
			Assert.Equal("fr", Settings.Default.Region);
		}
	}
}
