/*
 * Runtime form of a subtitle file. It has the same header fields as
 * XMLSubtitleReader.XMLSubtitleData, but title times are in seconds, and the constructor creates
 * the reel and an empty title list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class Subtitle
{
	public int fps;
	public string movie;
	public string language;
	public string font;
	public string style;
	public int size;
	public class Reel
	{
		public string start;
		public string first;
		public string last;

		public class Title
		{
			public float start;
			public float end;
			public string value;
		}

		public List<Title> titles;
	}

	public Reel reel;

	public Subtitle()
	{
		reel = new Reel();
		reel.titles = new List<Reel.Title>();
	}
}
