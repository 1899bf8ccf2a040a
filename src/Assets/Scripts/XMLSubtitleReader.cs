/*
 * Maps the subtitle XML onto classes for XmlSerializer and converts its time strings to seconds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class XMLSubtitleReader
{
	[System.Serializable]
	[XmlRoot("root")]
	public class XMLSubtitleData
	{
		[XmlAttribute("fps")] public int fps;
		[XmlAttribute("movie")] public string movie;
		[XmlAttribute("language")] public string language;
		[XmlAttribute("font")] public string font;
		[XmlAttribute("style")] public string style;
		[XmlAttribute("size")] public int size;
		public class Reel
		{
			[XmlAttribute("start")] public string start;
			[XmlAttribute("first")] public string first;
			[XmlAttribute("last")] public string last;

			public class Title
			{
				[XmlAttribute("start")] public string start;
				[XmlAttribute("end")] public string end;
				[XmlText] public string value;
			}

			/// <summary>
			/// Each title element becomes one Title, with its attributes as time strings and its
			/// inner text as the line.
			/// </summary>
			[XmlElement("title")] public List<Title> titles;
		}
		[XmlElement("reel")]
		public Reel reel;
	}

	/// <summary>
	/// Expects four colon-separated fields: hours, minutes, seconds, milliseconds. A field that
	/// fails to parse counts as 0, since TryParse sets temp to 0. Example: 01:02:03:500 gives 3600
	/// + 120 + 3 + 0.5 = 3723.5 seconds.
	/// </summary>
	public static float ParseTime(string value)
	{
		string[] data = value.Split(':');
		float result = 0.0f;
		float temp;

		// hours
		float.TryParse(data[0], out temp);
		result += temp * 3600;

		// minutes
		float.TryParse(data[1], out temp);
		result += temp * 60;

		// seconds
		float.TryParse(data[2], out temp);
		result += temp;

		// milliseconds
		float.TryParse(data[3], out temp);
		result += temp * 0.001f;

		return result;
	}
}
