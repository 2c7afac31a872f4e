using System;
using System.Collections;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace Transcribent
{
	/// <summary>
	/// Een woord in een bepaald element. Kent de 'afstand' tot andere woorden,
	/// en kan andere woorden daardoor groeperen.
	/// </summary>
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class Word
	{
		[XmlAttributeAttribute()]
		public string name;
		[XmlIgnore()]
		public string id;
		[XmlIgnore()]
		public string grpid;
		[XmlAttributeAttribute()]
		public int count;
		[XmlElementAttribute("Element", typeof(Element))]
		public ArrayList elements;

		/// <summary>
		/// Default constructor for XML model.
		/// </summary>
		public Word()
		{
		}
		/// <summary>
		/// Initialiseer woord met waarden die nog niet bekend kunnen zijn in
		/// een XML-instantie.
		/// </summary>
		/// <param name="name">werkelijke woord</param>
		/// <param name="id">identificatie van het woord</param>
		public Word(string name, int id)
		{
			this.name=name;
			this.id="W"+id.ToString("0000");
			this.count=1;
			this.grpid="G0000";
		}
		/// <summary>
		/// Afstand tussen dit en opgegeven woord, op basis van klankcodes.
		/// </summary>
		/// <param name="name">mogelijks overeenkomend woord</param>
		/// <returns>minderwaarde: 0 is overeenkomst en 1 is geen overeenkomst</returns>
		public double Dist(string name)
		{
			string wordacode = code(name);
			string wordbcode = code(this.name);

			//kort hooggefrequent wordt nooit gegroepeerd
			if (wordacode.Length<3 || wordbcode.Length<3)
			{
				return name.Equals(this.name) ? 0 : 1;
			}
			//het eerste teken moet dezelfde categorie hebben
			if (!wordacode[0].Equals(wordbcode[0])) return 1; 
			double match = Match(wordacode,wordbcode);

			return 1-match;
		}

		/// <summary>
		/// Berekenen de gemeenschappelijke tekens in twee woorden.
		/// </summary>
		/// <returns>Overeenkomst tussen 0 en 1</returns>
		private double Match(string worda, string wordb)
		{
			int o=0, c=0;
			for (;o<worda.Length && o<wordb.Length;o++)
				if (worda[o].Equals(wordb[o])) c++;
			double overlapping = (double) c/worda.Length;
			overlapping += (double) c/wordb.Length;
			overlapping/=2;

			return overlapping;
		}

		private string code(string text)
		{
			string coded=text;

			//lettercombinaties
			coded = Regex.Replace(coded,"q","kw");
			coded = Regex.Replace(coded,"x","ks");
			coded = Regex.Replace(coded,"ph","f");
			coded = Regex.Replace(coded,"th","t");
			coded = Regex.Replace(coded,"ie","i");
			coded = Regex.Replace(coded,"ei","y");
			coded = Regex.Replace(coded,"oe","u");
			coded = Regex.Replace(coded,"eu","oi");
			coded = Regex.Replace(coded,"ue","oi");
			coded = Regex.Replace(coded,"au","ou");

			//klanken
			coded = Regex.Replace(coded,"[sz]+","1");
			coded = Regex.Replace(coded,"[gchk]+","2");
			coded = Regex.Replace(coded,"[ijy]+","3");
			coded = Regex.Replace(coded,"[ae]+","4");
			coded = Regex.Replace(coded,"[ou]+","5");
			coded = Regex.Replace(coded,"[bp]+","6");
			coded = Regex.Replace(coded,"[fvw]+","7");
			coded = Regex.Replace(coded,"[mn]+","8");
			coded = Regex.Replace(coded,"[dt]+","9");
			coded = Regex.Replace(coded,"[l]+","l");
			coded = Regex.Replace(coded,"[r]+","r");

			return coded;
		}
	}
}
