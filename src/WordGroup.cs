using System;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;

namespace Transcribent
{
	/// <summary>
	/// Woordgroepen vormen de basis van de semantische kennis over het bestaan.
	/// </summary>
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class WordGroup : IComparer
	{
		[XmlAttributeAttribute()]
		public string name;
		[XmlIgnore()]
		public string id;
		[XmlElementAttribute("Word", typeof(Word))]
		public ArrayList words;
		[XmlElementAttribute("ProbableElement")]
		public Element probableElement;
		[XmlElementAttribute("WordType")]
		public string type;

		public WordGroup()
		{
		}

		/// <summary>
		/// Construeer een woordgroep met velden die bij de creatie zijn vast te
		/// stellen.
		/// </summary>
		/// <param name="name">woordgroepnaam</param>
		/// <param name="id">identificatie</param>
		public WordGroup(string name, int id)
		{
			this.name=name;
			this.id="G"+id.ToString("0000");
			words = new ArrayList();
			Word w = new Word(name,0);
			words.Add(w);
		}
		/// <summary>
		/// Initialiseer woordgroep met naam, id, en eerste woorden.
		/// </summary>
		/// <param name="name">woordgroepnaam</param>
		/// <param name="id">id nr.</param>
		/// <param name="words">eerste woorden</param>
		public WordGroup(string name, int id, ArrayList words)
		{
			this.name=name;
			this.id="G"+id.ToString("0000");
			this.words=words;
		}
		public int Compare(object x, object y)
		{
			return ((WordGroup) x).name.CompareTo(((WordGroup) y).name);
		}
		public void AddWord(string word)
		{
			Word w = new Word(word,0);
			words.Add(w);
		}
		public override string ToString()
		{
			return name;
		}

		public string[] GetWords()
		{
			string[] woorden = new string[words.Count];
			int i=0;
			foreach (Word w in words)
			{ woorden[i]=w.name; i=i+1; }
			return woorden;
		}
	}
}
