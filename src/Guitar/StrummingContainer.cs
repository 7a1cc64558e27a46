/*
 * Deserializes the strumming definitions text asset into an array of StrummingXmlData. The
 * XmlRoot, XmlArray and XmlArrayItem names must match the file's element names exactly as spelled.
 */
using System.Xml.Serialization;

namespace Torvotor.Guitar
{
	[XmlRoot("StrummingCollection")]
	public class StrummingContainer
	{
		[XmlArray("StrummingXmlDataArray")]
		[XmlArrayItem("StrummmingXmlData")]
		public StrummingXmlData[] strummingXmlDataArray;

		public static StrummingContainer LoadStrummingFromXml()
		{
			UnityEngine.TextAsset _xml = UnityEngine.Resources.Load("Xml/Strumming/StrummingDefs") as UnityEngine.TextAsset;
			XmlSerializer serializer = new XmlSerializer(typeof(StrummingContainer));
			return serializer.Deserialize(new System.IO.StringReader(_xml.ToString())) as StrummingContainer;
		}
	}
}
