/*
 * Holds one uid with an included flag; XmlSerializer writes both as XML attributes of one element,
 * not child elements.
 */
using System;
using System.Xml.Serialization;

namespace Devart.SytaTor.Documenter.Serialization
{
	[Serializable]
	public class IncludedSerializationModel
	{
		internal IncludedSerializationModel(){}

		internal IncludedSerializationModel(string uid, bool included)
		{
			Uid = uid;
			Included = included;
		}
		[XmlAttribute]
		public string Uid { get; set; }

		[XmlAttribute]
		public bool Included { get; set; }
	}
}
