/*
 * An exception type that carries an extra Details string alongside the usual message, keeps it
 * through binary serialization and appends it to the ToString output.
 */
namespace Elnolin.Plugins.Photobook.Models
{
    using System;
    using System.Runtime.Serialization;

    [global::System.Serializable]
    public class MediaClipException : Exception
    {
        public MediaClipException() { }
        public MediaClipException(string message) : base(message) { }
        protected MediaClipException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) 
        {
            // The "Details" key must match the one GetObjectData writes, or the value is lost when
            // the exception is deserialized.
            if(info != null)
            {
                this.Details = info.GetString("Details");
            }
        }

        public MediaClipException(string message, Exception innerException) : base(message, innerException) { }

        public string Details { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Details", this.Details);
        }

        public override string ToString()
        {
            var result = base.ToString();
            // A null or empty Details leaves the base text unchanged; otherwise it is added on its
            // own line after the stack trace.
            if (!string.IsNullOrEmpty(this.Details))
            {
                result += Environment.NewLine + "MediaClipException Details: " + this.Details;
            }

            return result;
        }
    
    }
}
