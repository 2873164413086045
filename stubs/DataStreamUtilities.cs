// Stand-in for the maker's Landeno.IO.DataStreamUtilities (not to be had): reads binary and SOAP serialized objects.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;

namespace Landeno.IO
{
    /// <summary>
    /// Deserializing of data streams.
    /// </summary>
    public static class DataStreamUtilities
    {
        /// <summary>
        /// Reads a binary serialized object; throws on data it can't read.
        /// </summary>
        public static object Deserialize(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// Reads a SOAP serialized object; throws on data it can't read.
        /// </summary>
        public static object DeserializeSoap(byte[] data)
        {
            StreamingContext context = new StreamingContext(StreamingContextStates.All);
            SurrogateSelector selector = new SurrogateSelector();
            selector.AddSurrogate(typeof(DateTime), context, new DateTimeSurrogate());
            using (MemoryStream stream = new MemoryStream(data))
            {
                return new SoapFormatter(selector, context).Deserialize(stream);
            }
        }

        /// <summary>
        /// Mono's SoapFormatter reads a DateTime field itself and then fails in DateTime's serialization constructor:
        /// this surrogate hands back the value already read.
        /// </summary>
        private class DateTimeSurrogate : ISerializationSurrogate
        {
            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                throw new NotSupportedException();
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                return obj;
            }
        }
    }
}
