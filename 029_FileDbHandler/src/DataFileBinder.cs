using System;
using System.Linq;
using System.Runtime.Serialization;

namespace FileDbHandler
{
    /// <summary>
    /// Lets the binary formatter make only the types the analyser's data files hold: the data
    /// types of the analyser's own assemblies, enums, primitive values, strings, dates, points,
    /// and lists and arrays of these. Any other type is refused with a SerializationException.
    /// </summary>
    class DataFileBinder : SerializationBinder
    {
        static readonly string[] m_arrDataAssemblies = { "TALRARIO", "RSTReader", "PeakIntegrater", "SyviRix" };
        static readonly string[] m_arrFrameworkTypes = { "System.Object, mscorlib", "System.String, mscorlib", "System.DateTime, mscorlib",
            "System.Collections.Generic.List`1, mscorlib", "System.Windows.Point, WindowsBase" };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Type not allowed in a data file: " + typeName + ", " + assemblyName);
            return type;
        }

        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
                return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
            if (type.IsPrimitive || type.IsEnum)
                return true;
            string strAssembly = type.Assembly.GetName().Name;
            return m_arrDataAssemblies.Contains(strAssembly) || m_arrFrameworkTypes.Contains(type.FullName + ", " + strAssembly);
        }
    }
}
