/*
 * Holds a reference to the terrain state and a saved AntiChit total. SetAntiChitPoints adds
 * tb.antiChitPoints to that total only when delta is exactly 1; any other delta returns false and
 * stores nothing.
 */
using UnityEngine;

public class FSAchievements {
	private int points;
	private int crystalls;
	private int antiChit;
	private enum FSSaver{Points, Crystalls, Antichit};
	private TerrainBehavior tb;
	
	public FSAchievements(TerrainBehavior _tb){
		tb = _tb;
	}
	
	public bool SetAntiChitPoints(int delta){
		if(delta == 1){
			PlayerPrefs.SetInt("AntiChit",PlayerPrefs.GetInt("AntiChit", 0)+ tb.antiChitPoints);
			return true;
		}
		return false;
	}
	public int GetAntiChitPoints (){
		return PlayerPrefs.GetInt("AntiChit", 0);
	}
	
	private bool Save (FSSaver mode){
		PlayerPrefs.SetInt ("PointsLevel", points);
		return true;
	}
}
