/*
 * Holds a stage as an ordered list of segments, each with its own levels, and maps 1-based
 * stage-wide level numbers onto them. GetSegmentAndLevelNumberInSegment walks the segments
 * subtracting their sizes, GetLevelData uses it to fetch a level, and the counting methods total
 * all levels or those with a key.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[XmlRootAttribute("StageSegment", IsNullable=false)]
public struct StageData 
{

    [XmlArrayAttribute("segments")]
    [XmlArrayItemAttribute("segment")]
	public List<StageSegment>		segments;

	//-----------------------------------	
	public int GetLevelsCount()
	{
		int totalLevelsCount = 0;
		foreach( var segment in segments)
			totalLevelsCount += segment.levels.Count;
		
		return totalLevelsCount;
	}
	
	public int GetLevelsWithBonusCount()
	{
		int levelsWithBonusCount = 0;
		foreach( var segment in segments )
			foreach( var l in segment.levels)
				if( l.levelHasKey )
					levelsWithBonusCount++;
		
		return levelsWithBonusCount;
	}
	
	public List<int> GetLevelsWithBonusList()
	{
		List<int> levelList = new List<int>();
		
		// Numbers run 1-based across the whole stage, so with two segments of 5 levels, a key in
		// the second segment's first level is listed as 6.
		int levelCounter = 1;
		for( int i=0; i< segments.Count; ++i )
			for( int j=0; j<segments[i].levels.Count; j++)
			{
				if( segments[i].levels[j].levelHasKey )
					levelList.Add(levelCounter);
				
				levelCounter++;
			}
		
		return levelList;
	}
	
	public LevelData GetLevelData(int level)
	{
		int segmentNumber, levelInSegmentNumber;
		GetSegmentAndLevelNumberInSegment(level, out segmentNumber, out levelInSegmentNumber);
		// Segment and level numbers come back 1-based, hence the minus ones.
		return segments[segmentNumber-1].levels[levelInSegmentNumber-1];
	}
	
	//---------
	public void GetSegmentAndLevelNumberInSegment(int level, out int segment, out int levelInSegment)
	{
		// Expects level from 1 to the total count. With segments of 5 and 5 levels, level 7
		// exceeds 5, drops to 2 and moves to segment 2, giving (2, 2), while level 5 stays (1, 5).
		int currentSegmentNumber=1;
		while( level > segments[currentSegmentNumber-1].levels.Count)
		{
			level-= segments[currentSegmentNumber-1].levels.Count;
			++currentSegmentNumber;
		}
		
		segment = currentSegmentNumber;
		levelInSegment = level;
	}
	
	//----------
	public void PrintLog()
	{
		int totalLevels = GetLevelsCount();
		
		for( int i=1; i<=totalLevels;i++ )
			Debug.Log("level: " + GetLevelData(i).levelName);
		
	}
}
