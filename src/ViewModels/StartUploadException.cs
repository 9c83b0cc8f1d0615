/*
 * Defines an exception type that adds nothing beyond its base class, plus a generic subclass that
 * also carries a value of type T in Result. The generic constructors pair each message form with
 * the value to store, and Result can be set only by those constructors.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Plugins.Photobook.ViewModels
{
	[Serializable]
	public class StartUploadException : Exception
	{
		public StartUploadException()
			: base()
		{ }

		public StartUploadException(string message)
			: base(message)
		{ }

		public StartUploadException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Used when a serialized instance is read back.
		/// </summary>
		protected StartUploadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    public class StartUploadException<T> : StartUploadException
	{
		/// <summary>
		/// Result holds whatever value the thrower passes in.
		/// </summary>
		public StartUploadException(T result)
			: base()
		{
			this.Result = result;
		}

		public StartUploadException(T result, string message)
			: base(message)
		{
			this.Result = result;
		}

		public StartUploadException(T result, string message, Exception innerException)
			: base(message, innerException)
		{
			this.Result = result;
		}

		public T Result
		{
			get;
			private set;
		}
	}
}
