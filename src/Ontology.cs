using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Text;

namespace Transcribent
{
	/// <summary>
	/// De classificatie van XML-elementen in woordgroepen.
	/// </summary>
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class Ontology
	{
		private Words words;
		public WordGroups groups;
		private bool doSuggestions=true;

		public Ontology()
		{
			words = new Words();
			groups = new WordGroups();
		}

		/// <summary>
		/// Maak een groepeermodel door de elementen uit de xml-instantie op te
		/// splitsen in woorden, en de woorden te groeperen.
		/// </summary>
		/// <param name="doc">XML instantie</param>
		/// <param name="maxdist">maximale afstand tussen woorden</param>
		public void CreateFrom(XmlDocument doc, double maxdist)
		{
			//split de elementen
			XmlNodeList nodes = doc.SelectNodes("//*[count(*)=0][text()!=''][count(ancestor::Transcriptie)=1]");
			foreach (XmlNode node in nodes)
			{
				string txt = Simplify(node.InnerText);
				string[] wrds = txt.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
				//en voer de woorden in
				foreach (string wrd in wrds)
				{ 
					if (!wrd.Equals(string.Empty)) words.Add(wrd);
				}
			}
			//vind het meest gebruikte woord, verdeel de andere elementen in de buurt in een groep
			Word wrdm = words.Max();
			while (wrdm!=null)
			{ 
				//de groep bestaat uit de woorden op minder dan gegeven afstand van het meest gebruikte woord
				ArrayList clo = words.Closest(wrdm.name,maxdist);
				if (clo.Count>0) //maak er dan een groep van
				{ 
					string id = groups.Add(wrdm.name,clo);
					//kleur de woorden van de groep
					foreach (Word w in clo)
					{ 
						w.grpid=id;
					}
				}
				wrdm = words.Max(); //en ga dan zo door
			}
		}

		/// <summary>
		/// Bewaar ontologie in woordgroepenbestand (*.grp), maar met de xml-grammatica omgezet
		/// in woorden.
		/// </summary>
		/// <param name="filename">bestandsnaam</param>
		public void Save(string filename)
		{
			//open het uteinde van de toekomstige datatunnel
			XmlSerializer ser = new XmlSerializer(typeof(WordGroups));
			XmlTextWriter wrt = new XmlTextWriter(filename,System.Text.Encoding.UTF8);
			wrt.Formatting=System.Xml.Formatting.Indented;
			//stuur de objecten er naartoe
			try
			{
				ser.Serialize(wrt,groups);
			}
			finally
			{
				wrt.Close();
			}
		}

		/// <summary>
		/// Laad een ontologie, die het resultaat is van een eerdere ontologisering.
		/// </summary>
		/// <param name="filename">bestandsnaam</param>
		public void Load(string filename)
		{
			//open de achterkant van de datatunnel
			XmlSerializer ser = new XmlSerializer(typeof(WordGroups));
			XmlTextReader rdr = new XmlTextReader(filename);
			rdr.XmlResolver = null;
			//en ontvang de spullen
			try
			{
				groups = (WordGroups) ser.Deserialize(rdr);
			}
			finally
			{
				rdr.Close();
			}
			//de id's worden niet bewaard: nummer de groepen opnieuw, zoals WordGroups.Add, en geef hun woorden de groep-id
			for (int i=0; i<groups.items.Count; i++)
			{
				WordGroup grp = (WordGroup) groups.items[i];
				grp.id = "G"+(i+1).ToString("0000");
				foreach (Word w in grp.words) w.grpid = grp.id;
			}
			words = groups.FindWords();
		}

		/// <summary>
		/// Vereenvoudigde weergave van tekst: alleen letters en witruimte, in kleine letters.
		/// </summary>
		/// <param name="text">woord</param>
		/// <returns>vereenvoudigde tekst</returns>
		private string Simplify(string text)
		{

			//geen cijfers of interpunctie
			return System.Text.RegularExpressions.Regex.Replace(text,"[^a-z\\s]",string.Empty,System.Text.RegularExpressions.RegexOptions.IgnoreCase).ToLower();
		}

		/// <summary>
		/// Verdeel xml-instantie in woorden
		/// </summary>
		/// <param name="doc">xml-instantie</param>
		/// <param name="maxdist">maximaal verschil met totaal aantal tekens</param>
		public void Parse(XmlDocument doc, double maxdist)
		{
			//Parse the elements
			XmlNodeList nodes = doc.SelectNodes("//*[count(*)=0][text()!=''][count(ancestor::Transcriptie)=1]");
			foreach (XmlNode node in nodes)
			{
				//zoek alle woorden
				string txt = Simplify(node.InnerText);
				string[] wrds = txt.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
				//en verwerk ze één voor één
				foreach (string wrd in wrds)
				{
					ParseWord(wrd,maxdist,node.LocalName,node.InnerText);
				}
			}
		}

		/// <summary>
		/// Verdeel een woord over een groep, dialog met transcribent.
		/// </summary>
		/// <param name="word">woord</param>
		/// <param name="maxdist">maximale afstand voor groeperen</param>
		public void ParseWord(string word, double maxdist)
		{
			ParseWord(word,maxdist,"","");
		}

		/// <summary>
		/// Verdeel een woord over een groep, met dialoog en context.
		/// </summary>
		public void ParseWord(string word, double maxdist, string contextName, string contextText)
		{
			if (doSuggestions) 
			{
				//kijk of het woord bekend is
				Word wrd = words.Find(word);

				if (wrd==null)//kijk eerst of het aan het eind 's' heeft en dat is aan de strakke kant
					if (word.Length>1)
						if (word[word.Length-1]=='s')
						{ 
							wrd = words.Find(word.Substring(0,word.Length-1));
						}

				if (wrd==null)//kijk eerst of het aan het eind 'en' heeft 
					if (word.Length>2)
						if (word[word.Length-2]=='e' && word[word.Length-1]=='n')
						{ 
							wrd = words.Find(word.Substring(0,word.Length-2));
						}
				
				if (wrd==null && word.Length>3) //laat woordgroepvoorstel zien
				{ 
					ArrayList clo = groups.Closest(word, maxdist); //lijsten groepen
					GroupSuggestionForm frm = new GroupSuggestionForm(word,clo,contextName,contextText); //vraag met voorgestelde groepen
					DialogResult res = frm.ShowDialog();
					if (res==DialogResult.OK) //legitieme reactie van gebruiker
					{
						if (frm.stopSuggestions) doSuggestions=false; //geen groepsuggesties meer
						if (frm.suggestedGroupName!=string.Empty) //nieuwe groep
						{ 
							WordGroup newg = groups.FindByWord(frm.suggestedGroupName.ToLower()); //woordgroep (naam) bestaat nog niet?
							if (newg==null)
							{ 
								newg = groups.Add(frm.suggestedGroupName.ToLower()); //zo niet, voeg toe
								words.Add(frm.suggestedGroupName.ToLower()); //en in lijst met woorden
							}
							if (frm.suggestedGroupName.ToLower()!=word) //is nieuwe groep uit huidig woord gemaakt?
							{
								newg.AddWord(word); //toevoegen aan woordgroep
							}
						}
						else //toevoeging aan bestaande woordgroep
						{ 
							if (frm.suggestedGroup!=null) 
								frm.suggestedGroup.AddWord(word); //toevoegen aan woordgroep
						}
					}
					frm.Dispose();
					words.Add(word); //en in lijst met woorden...
				}
			}
		}

		/// <summary>
		/// Normaliseer het niveau van instantie aan de hand van ontologie. Maak 
		/// indien nodig een extra attribuut 'norm' voor elk element waarvan de
		/// woorden onderdeel zijn van de ontologie.
		/// </summary>
		/// <param name="doc">xml-instantie</param>
		/// <returns>aangepaste xml-instantie</returns>
		public XmlDocument Normalize(XmlDocument doc)
		{
			//voor alle elementen...
			XmlNodeList nodes = doc.SelectNodes("//*[count(*)=0][text()!=''][count(ancestor::Transcriptie)=1]");
			foreach (XmlNode node in nodes)
			{
				//...verzamel de woorden die onderdeel zijn van de ontologie...
				string txt = Simplify(node.InnerText);
				string[] wrds = txt.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
				string norm="";
				foreach (string wrd in wrds)
				{ 
					Word w = words.Find(wrd);
					if (w!=null)
					{ 
						WordGroup grp = groups.Find(w.grpid);
						if (grp!=null)
						{ 
							norm+=(grp.name+" ");
						}
					}
				}

				//...en voeg een extra attribuut toe...
				XmlAttribute att = doc.CreateAttribute("Norm");
				if (norm.Length>1) norm=norm.Substring(0,norm.Length-1); //afkappen laatste spatie
				att.InnerText = norm;
				node.Attributes.Append(att); //...en die geef je in de xml-instantie mee
			}
			return doc; //en schenk de aangepaste instantie terug
		}

		/// <summary>
		/// Samenvattend overzicht van het aantal gevonden woorden en woordgroepen.
		/// </summary>
		/// <returns>samenvatting voor in dialoogvensters, statusbar, etc.</returns>
		public string Summary()
		{ 
			string summ = "Gevonden "+words.items.Count.ToString();
			summ += " verschillende woorden en ";
			summ += groups.items.Count.ToString();
			summ += " woordgroepen.";
			return summ;
		}
	}
}
