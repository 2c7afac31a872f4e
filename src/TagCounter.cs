namespace Transcribent
{
	/// <summary>
	/// Een tagnaam met het aantal keren dat die tag als broer voorkomt, voor een
	/// xpath als Transcriptie/p[2]/Persoon[1].
	/// </summary>
	public class TagCounter
	{
		public string Name;
		public int Count;

		public TagCounter(string name, int count)
		{
			Name = name;
			Count = count;
		}

		public void Add()
		{
			Count++;
		}
	}
}
