using System;
using System.Collections;
using System.Xml.Serialization;

namespace Transcribent
{
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class Words
	{
		public ArrayList items;

		public Words()
		{
			items = new ArrayList();
		}

		/// <summary>
		/// Voeg een woord toe aan deze lijst, en geef er het identificatienr
		/// voor terug.
		/// </summary>
		/// <param name="name">het te identificeren woord</param>
		/// <returns>het id</returns>
		public string Add(string name)
		{
			string wrdid="W0000";
			bool gelijk=false;
			//verzamel alle Woorden die hierbij horen, inclusief identificatie en names
			foreach (Word wrd in items)
			{
				if (wrd.name.Equals(name))
				{
					gelijk=true;
					wrd.count += 1; //frequentie bijcumuleren
					wrdid = wrd.id; //identificatie teruggeven
					break;
				}
			}
			//We hadden hem niet, dus aanmaken maar
			if (!gelijk)
			{
				//maak een nieuw Word met naam en id
				Word wrd = new Word(name,items.Count+1);
				//en stop het bij al het andere
				items.Add(wrd);
				wrdid = wrd.id;
			}
			return wrdid;
		}

		/// <summary>
		/// Vind het woord in deze woordenlijst.
		/// </summary>
		/// <param name="name">tekst van het woord</param>
		/// <returns>het woord, of null.</returns>
		public Word Find(string name)
		{ 
			foreach (Word w in items)
			{
				if (w.name.Equals(name)) return w;
			}
			return null;
		}

		/// <summary>
		/// Vind het meest gebruikte woord dat nog geen groep heeft.
		/// </summary>
		/// <returns>Word, of null.</returns>
		public Word Max()
		{
			int max=int.MinValue;
			Word maxw = null;
			foreach (Word w in items)
			{
				if (w.count>max && w.grpid.Equals("G0000"))
				{
					maxw=w;
					max=w.count;
				}
			}
			return maxw;
		}

		/// <summary>
		/// Verzamel alle woorden zonder groep die op het opgegeven woord lijken.
		/// </summary>
		/// <param name="maxdist">maximale afstand tot het woord</param>
		/// <param name="name">woordtekst</param>
		public ArrayList Closest(string name, double maxdist)
		{
			ArrayList closest = new ArrayList();
			foreach (Word w in items)
			{
				double dist = w.Dist(name);
				if (dist<=maxdist && w.grpid.Equals("G0000")) closest.Add(w);				
			}
			return closest;
		}
	}
}
