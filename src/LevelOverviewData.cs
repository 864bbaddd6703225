/*
 * A small save record holding the building and character counts plus PointManager's level and
 * points; loading reads it to restore points without parsing the full level.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Uses the same XML root name as LevelData; the two are kept in separate files.
/// </summary>
[XmlRoot("LevelData")]
public class LevelOverviewData {

    [XmlElement("buildingNum")]
    public int buildingNum;
    [XmlElement("characterNum")]
    public int characterNum;
    [XmlElement("levelNum")]
    public float level;
    [XmlElement("points")]
	public float points;

	public LevelOverviewData () {}

	public LevelOverviewData (LevelData levelData) {
		buildingNum = levelData.buildings.Count;
		characterNum = levelData.characters.Count;
		level = PointManager.instance.level;
		points = PointManager.instance.points;
	}
}
