/*
 * Defines the XML-serializable data model for code signatures: a list of referenced assemblies, a
 * list of per-type signatures and optional error messages. ToString and FromString convert to and
 * from XML text with XmlSerializer. Each TypeSignature holds its members as plain strings, whose
 * format is then parsed by the renderer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Devart.SytaTor.Documenter.Html
{
    [Serializable]
    public class TypeSignature
    {
        /// <summary>
        /// All four lists start empty, so a type without inheritance or members still enumerates
        /// safely.
        /// </summary>
        public TypeSignature()
        {
            InheritInterfaces = new List<string>();
            InheritObjects = new List<string>();
            Methods = new List<string>();
            Properties = new List<string>();
        }

        public string TypeName { get; set; }

        public string Name { get; set; }

        public List<string> InheritInterfaces { get; set; }

        public List<string> InheritObjects { get; set; }

        public List<string> Methods { get; set; }

        public List<string> Properties { get; set; }
    }

    [Serializable]
    public class CodeSignatures
    {
        /// <summary>
        /// ExceptionMessages is left null here, so it stays null unless the XML contains it.
        /// </summary>
        public CodeSignatures()
        {
            ReferenceAssemblies = new List<string>();
            TypeSignatureList = new List<TypeSignature>();
        }

        public List<string> ReferenceAssemblies { get; set; }

        public List<TypeSignature> TypeSignatureList { get; set; }

        public List<string> ExceptionMessages { get; set; }

        public override string ToString()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CodeSignatures));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        public static CodeSignatures FromString(string code)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CodeSignatures));
            // With DTD processing prohibited, a document containing a DTD throws XmlException. A
            // null resolver means external resources are never fetched.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (StringReader reader = new StringReader(code))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                return (CodeSignatures)serializer.Deserialize(xmlReader);
            }
        }
    }
}
