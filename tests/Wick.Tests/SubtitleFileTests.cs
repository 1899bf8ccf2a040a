using System.IO;
using System.Xml.Serialization;
using Xunit;

// J15: a subtitle file in the game's XML form is read into its timed titles.
public class SubtitleFileTests
{
	[Fact]
	public void SubtitleXmlGivesTimedTitles()
	{
		const string XML = "<root fps=\"30\" movie=\"\" language=\"english\" font=\"\" style=\"\" size=\"12\"><reel start=\"\" first=\"\" last=\"\">"
			+ "<title start=\"00:00:01:500\" end=\"00:01:02:250\">Where are you?</title><title start=\"01:00:00:000\" end=\"01:00:03:000\">Run.</title></reel></root>";
		XmlSerializer serializer = new XmlSerializer(typeof(XMLSubtitleReader.XMLSubtitleData));
		XMLSubtitleReader.XMLSubtitleData data = (XMLSubtitleReader.XMLSubtitleData)serializer.Deserialize(new StringReader(XML));

		Assert.Equal(2, data.reel.titles.Count);
		Assert.Equal("Where are you?", data.reel.titles[0].value);
		Assert.Equal(1.5f, XMLSubtitleReader.ParseTime(data.reel.titles[0].start), 3);
		Assert.Equal(62.25f, XMLSubtitleReader.ParseTime(data.reel.titles[0].end), 3);
		Assert.Equal(3600.0f, XMLSubtitleReader.ParseTime(data.reel.titles[1].start), 3);
	}
}
