using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Landeno.Catalogues.Update
{
    /// <summary>
    /// Binds the types named in a downloaded release or index file: the update information types of this library
    /// and the collections they are kept in, no other type.
    /// </summary>
    internal class UpdateInformationBinder : SerializationBinder
    {
        /// <summary>
        /// Dictionary serializes its comparer as well, so the runtime type of the default string
        /// comparer has to bind too.
        /// </summary>
        private static readonly Type[] s_CollectionTypes =
        {
            typeof(Dictionary<string, object>),
            typeof(KeyValuePair<string, object>),
            EqualityComparer<string>.Default.GetType(),
            typeof(List<CatalogueDatabaseUpdateFileInformation>)
        };

        /// <summary>
        /// Returns the named type; throws when it is no update information type.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Assembly library = typeof(UpdateInformationBinder).Assembly;
            // This library's types bind by name from the loaded assembly. Any other type has to
            // equal one entry of s_CollectionTypes once versions are dropped from both names.
            Type type = new AssemblyName(assemblyName).Name == library.GetName().Name
                ? library.GetType(typeName)
                : Array.Find(s_CollectionTypes, collectionType => WithoutVersions(collectionType.AssemblyQualifiedName) == WithoutVersions(typeName + ", " + assemblyName));

            if (type == null)
                throw new SerializationException("The update file holds a type that is no update information: " + typeName);

            return type;
        }

        /// <summary>
        /// An assembly qualified type name without the versions, cultures and keys of its assemblies.
        /// </summary>
        private static string WithoutVersions(string name)
        {
            return Regex.Replace(name, @", (Version|Culture|PublicKeyToken)=[^,\]]*", "");
        }
    }
}
