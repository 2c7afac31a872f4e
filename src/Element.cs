using System.Xml.Serialization;

namespace Transcribent
{
	/// <summary>
	/// Een XML-element met naam en aantal.
	/// </summary>
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class Element
	{
		[XmlAttributeAttribute()]
		public string name;
		[XmlAttributeAttribute()]
		public int count;
		public Element()
		{
		}
	}
}
