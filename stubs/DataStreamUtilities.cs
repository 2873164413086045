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
        /// Reads a binary serialized object with the types that the binder gives; throws on data it can't read.
        /// </summary>
        public static object Deserialize(byte[] data, SerializationBinder binder)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return new BinaryFormatter { Binder = binder }.Deserialize(stream);
            }
        }

        /// <summary>
        /// Reads a SOAP serialized object with the types that the binder gives; throws on data it can't read.
        /// </summary>
        public static object DeserializeSoap(byte[] data, SerializationBinder binder)
        {
            StreamingContext context = new StreamingContext(StreamingContextStates.All);
            SurrogateSelector selector = new BindingSelector(binder);
            selector.AddSurrogate(typeof(DateTime), context, new DateTimeSurrogate());
            using (MemoryStream stream = new MemoryStream(data))
            {
                return new SoapFormatter(selector, context) { Binder = binder }.Deserialize(stream);
            }
        }

        /// <summary>
        /// Mono's SoapFormatter hands the types of mscorlib to no binder: this selector asks the binder for each of them
        /// as it is read (primitives, strings, DateTime and arrays aside), so that a type the binder refuses fails here too.
        /// </summary>
        private class BindingSelector : SurrogateSelector
        {
            private readonly SerializationBinder m_Binder;

            public BindingSelector(SerializationBinder binder)
            {
                m_Binder = binder;
            }

            public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
            {
                if (type.Assembly == typeof(object).Assembly && !type.IsPrimitive && !type.IsArray && type != typeof(string) && type != typeof(DateTime))
                    m_Binder.BindToType(type.Assembly.FullName, type.FullName);
                return base.GetSurrogate(type, context, out selector);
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
