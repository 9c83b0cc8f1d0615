// Stand-in for the host application's SDK root (Elnolin.Sdk): the composition container the host
// composes, entry points, updates and the store account (signed out).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Linq;

namespace Elnolin.Sdk
{
	/// <summary>
	/// Holds the MEF container the host composes its parts in.
	/// </summary>
	public class CompositionHelper
	{
		private static readonly CompositionHelper defaultInstance = new CompositionHelper();

		public static CompositionHelper Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// Set by the host once it has composed the catalogs of the application and its plug-ins.
		/// </summary>
		public CompositionContainer Container { get; set; }

		public void SatisfyImports(object attributedPart)
		{
			Container.SatisfyImportsOnce(attributedPart);
		}

		/// <summary>
		/// The exports of a contract, one for each exported member. An export attribute used several
		/// times on one member gives one export per use, each with the metadata of all of them.
		/// </summary>
		public IEnumerable<Lazy<T, TMetadata>> GetExportsOnce<T, TMetadata>()
		{
			var import = new ContractBasedImportDefinition(AttributedModelServices.GetContractName(typeof(T)), AttributedModelServices.GetTypeIdentity(typeof(T)),
				null, ImportCardinality.ZeroOrMore, false, false, CreationPolicy.Any);
			return Container.GetExports(import)
				.GroupBy(export => ReflectionModelServices.GetExportingMember(export.Definition).GetAccessors()[0])
				.Select(group => group.First())
				.Select(export => new Lazy<T, TMetadata>(() => (T)export.Value, AttributedModelServices.GetMetadataView<TMetadata>(export.Metadata)))
				.ToList();
		}
	}

	/// <summary>
	/// A plug-in part the host starts once composition is done.
	/// </summary>
	public interface IEntryPoint
	{
		void Start();
	}

	/// <summary>
	/// The application's updater.
	/// </summary>
	public interface IApplicationUpdate
	{
		void CheckForUpdates(bool interactive);
	}

	/// <summary>
	/// The store account's data.
	/// </summary>
	public class AccountData
	{
		public string Country { get; private set; }
	}

	public class AuthenticationEventArgs : EventArgs
	{
	}

	public class AccountDataEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The sign-in to the store account.
	/// </summary>
	public interface IUserAuthentication
	{
		bool IsAuthenticated { get; }

		AccountData AccountData { get; }

		event EventHandler<AuthenticationEventArgs> UserAuthenticated;

		event EventHandler<AccountDataEventArgs> AccountDataChanged;
	}

	/// <summary>
	/// The sign-in to the store account: nobody is signed in.
	/// </summary>
	[Export(typeof(IUserAuthentication))]
	public class UserAuthentication : IUserAuthentication
	{
		public event EventHandler<AuthenticationEventArgs> UserAuthenticated
		{
			add { }
			remove { }
		}

		public event EventHandler<AccountDataEventArgs> AccountDataChanged
		{
			add { }
			remove { }
		}

		public bool IsAuthenticated
		{
			get { return false; }
		}

		public AccountData AccountData
		{
			get { return null; }
		}
	}

	/// <summary>
	/// The application's updater. There is no update server here, so a check finds no update.
	/// </summary>
	[Export(typeof(IApplicationUpdate))]
	public class ApplicationUpdate : IApplicationUpdate
	{
		public void CheckForUpdates(bool interactive)
		{
			System.Diagnostics.Trace.TraceInformation("Checking for updates (interactive: {0}): no update server.", interactive);
		}
	}
}
