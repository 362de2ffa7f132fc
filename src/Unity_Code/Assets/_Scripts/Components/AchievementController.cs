/*
 * Persistent singleton that sums values per action type and, once a sum reaches an achievement's
 * goal, reports that achievement to GamingCenterManager. Sums and confirmed ids load from a binary
 * file in Awake and are written only when save is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class AchievementItem {
	public string id;
	public string action;
	public float goal;
}

public class AchievementController : MonoBehaviour {
	public static AchievementController Instance;
	public AchievementItem[] achievements;
	
	private Dictionary<string, float> totals;
	private List<string> reported;
	
	void Awake()
	{
		if(Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		load();
	}
	
	public void includeAction(string type, string subtype, float value)
	{
		float total;
		// A new type reads as 0, so its first value becomes its total.
		totals.TryGetValue(type, out total);
		total += value;
		totals[type] = total;
		foreach(AchievementItem item in achievements) {
			if(item.action == type && total >= item.goal && !reported.Contains(item.id)) {
				string id = item.id;
				// Only a confirmed report is recorded; until the callback adds the id, each later
				// call over the goal reports it again.
				GamingCenterManager.Instance.reportAchievement(id, success => { if(success) reported.Add(id); });
			}
		}
	}
	
	public void save()
	{
		using(BinaryWriter writer = new BinaryWriter(File.Create(Application.persistentDataPath + "/spaceachievements.dat"))) {
			writer.Write(totals.Count);
			foreach(KeyValuePair<string, float> item in totals) {
				writer.Write(item.Key);
				writer.Write(item.Value);
			}
			writer.Write(reported.Count);
			foreach(string id in reported) {
				writer.Write(id);
			}
		}
	}
	
	private void load()
	{
		totals = new Dictionary<string, float>();
		reported = new List<string>();
		if(!File.Exists(Application.persistentDataPath + "/spaceachievements.dat")) {
			return;
		}
		using(BinaryReader reader = new BinaryReader(File.OpenRead(Application.persistentDataPath + "/spaceachievements.dat"))) {
			// Reads fields in the order save writes them, so changing one layout means changing
			// both.
			for(int i = reader.ReadInt32(); i > 0; i--) {
				string type = reader.ReadString();
				totals[type] = reader.ReadSingle();
			}
			for(int i = reader.ReadInt32(); i > 0; i--) {
				reported.Add(reader.ReadString());
			}
		}
	}
}
