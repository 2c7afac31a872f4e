using System;
using System.Xml.Serialization;
using System.Collections;

namespace Transcribent
{
	/// <summary>
	/// Bundel van woordgroepen
	/// </summary>
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class WordGroups
	{
		[XmlElementAttribute("Group", typeof(WordGroup))]
		public ArrayList items;

		public WordGroups()
		{
			items = new ArrayList();
		}

		/// <summary>
		/// Voeg woordgroep toe met naam, id.
		/// </summary>
		/// <param name="name">groepnaam</param>
		/// <returns>toegevoegde woordgroep</returns>
		public WordGroup Add(string name)
		{
			WordGroup wg;
			wg = new WordGroup(name,items.Count+1);
			items.Add(wg);
			return wg;
		}
		/// <summary>
		/// Voeg een woordgroep toe met naam, id en eerste woorden. 
		/// </summary>
		/// <param name="name">de naam van de woordgroep</param>
		/// <param name="words">de eerste woorden</param>
		/// <returns>de id van de aangemaakte groep</returns>
		public string Add(string name, ArrayList words)
		{
			WordGroup wg;
			wg = new WordGroup(name,items.Count+1,words);
			items.Add(wg);
			return wg.id;
		}
		/// <summary>
		/// Zoek een woordgroep met gegeven id
		/// </summary>
		/// <param name="id">id</param>
		/// <returns>woordgroep of null als die niet is aangetroffen</returns>
		public WordGroup Find(string id)
		{
			foreach (WordGroup wg in items)
			{
				if (wg.id.Equals(id)) return wg;
			}
			return null;
		}

		/// <summary>
		/// Zoek een woordgroep met gegeven naam.
		/// </summary>
		/// <param name="name">naam</param>
		/// <returns>woordgroep of null.</returns>
		public WordGroup FindByName(string name)
		{
			foreach (WordGroup wg in items)
			{
				if (wg.name.Equals(name)) return wg;
			}
			return null;
		}

		/// <summary>
		/// Zoek wordgroep met herkende woordnaam.
		/// </summary>
		/// <param name="word">woordnaam</param>
		/// <returns>woordgroep of null.</returns>
		public WordGroup FindByWord(string word)
		{
			foreach (WordGroup wg in items)
			{
				if (wg.name.Equals(word)) return wg;
				foreach (Word w in wg.words)
				{ 
					if (w.name.Equals(word)) return wg;
				}
			}
			return null;
		}

		/// <summary>
		/// Maak een Words-object van de woorden in alle groepen.
		/// </summary>
		/// <returns>gevonden woorden</returns>
		public Words FindWords()
		{
			Words wrds = new Words();
			foreach (WordGroup grp in items)
			{ 
				foreach (Word wrd in grp.words)
				{
					wrds.items.Add(wrd);
				}
			}
			return wrds;
		}

		/// <summary>
		/// Verzamel alle groepen met een woord dat op het opgegeven woord lijkt.
		/// </summary>
		/// <param name="maxdist">maximale afstand tot het woord</param>
		/// <param name="name">woordtekst</param>
		public ArrayList Closest(string name, double maxdist)
		{
			ArrayList closest = new ArrayList();
			foreach (WordGroup gp in items)
			{
				double mindist = double.MaxValue;//het dichtste woord van een groep
				foreach (Word w in gp.words)
				{
					double dist = w.Dist(name);
					if (dist<mindist) mindist=dist;
				}
				if (mindist<=maxdist) closest.Add(gp);				
			}
			return closest;
		}
	}
}
