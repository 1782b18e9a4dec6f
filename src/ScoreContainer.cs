using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

[XmlRoot("ScoreCollection")]
public class ScoreContainer
{
	[XmlArray("Scores"), XmlArrayItem("Score")]
	public List<Score> Scores = new List<Score>();
	
	public static ScoreContainer LoadFromText(string text)
	{
		var serializer = new XmlSerializer(typeof(ScoreContainer));
		var settings = new XmlReaderSettings();
		// With no resolver, DTDs and external entities in the stored text are not fetched.
		settings.XmlResolver = null;
		return serializer.Deserialize(XmlReader.Create(new StringReader(text), settings)) as ScoreContainer;
	}
	
	public string SaveToText()
	{
		var serializer = new XmlSerializer(typeof(ScoreContainer));
		var writer = new StringWriter();
		serializer.Serialize(writer, this);
		return writer.ToString();
	}
	
	public void InsertScore(Score score)
	{
		// Only on 20 spaces on the score table
		if(Scores.Count < 20 || score.POINTS > Scores[Scores.Count - 1].POINTS || (score.POINTS == Scores[Scores.Count - 1].POINTS && score.PERCENT > Scores[Scores.Count - 1].PERCENT))
		{
			Scores.Add(score);

			// Rearrage the new value on the list
			for(int i = Scores.Count - 2; i >= 0 ; i--)
			{
				// Check if the score value is higher than the previous index
				if(Scores[i].POINTS < score.POINTS)
				{
					// Rearrange
					Scores[i + 1] = Scores[i];
					Scores[i] = score;
				}
				// If the points are the same, check the percentage
				else if (Scores[i].POINTS == score.POINTS && Scores[i].PERCENT <= score.PERCENT)
				{
					// Rearrange
					Scores[i + 1] = Scores[i];
					Scores[i] = score;
				}
				// Nothing to reorganize
				else
				{
					break;
				}
			}
            
			// Only one entry is ever added, so removing the last one brings the table back to 20.
			if(Scores.Count > 20)
			{
				Scores.Remove(Scores[Scores.Count - 1]);
			}
		}
	}
}
