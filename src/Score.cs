/*
 * Holds one leaderboard entry, a name, points and a percentage, read and written through the
 * upper-case properties.
 */
using System.Xml;
using System.Xml.Serialization;

public class Score
{
	[XmlAttribute("name")]
	string Name;
	
	[XmlAttribute("points")]
	long Points;
	
	[XmlAttribute("percent")]
	float Percent;
	
	/// <summary>
	/// Gives an empty name and zero values; XmlSerializer needs a parameterless constructor to
	/// rebuild entries.
	/// </summary>
	public Score()
	{
		Name = string.Empty;
		Points = 0;
		Percent = 0f;
	}
	
	public Score(string Name, int Points, float Percent)
	{
		this.Name = Name;
		this.Points = Points;
		this.Percent = Percent;
	}
	
	public long POINTS
	{
	    get { return Points; }
	    set { Points = value; }
	}
	
	public float PERCENT
	{
	    get { return Percent; }
	    set { Percent = value; }
	}
	
	public string NAME
	{
	    get { return Name; }
	    set { Name = value; }
	}
}
