/*
 * Loads mission definitions from the "statItems" XML resource, keeps those whose level equals
 * GameManager.ScoreCoefficient in filteredByLevelItems, and tracks progress on them. initilaize
 * parses the XML, filters by level, then replays saved progress from spacestatistics.dat through
 * includeAction with installState true, which suppresses achievements and notifications. Gameplay
 * code reports actions to includeAction, which advances matching missions and then calls
 * checkIsFinisehd. When three items in the list report isDone, the level rises, the game is saved
 * and the list is rebuilt. save writes the current level's nonzero progress back to the same file.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.IO;

public class StatisticsManager
{
	/// <summary>
	/// Created on the first read of Instance.
	/// </summary>
	private static StatisticsManager instance;
	public static StatisticsManager Instance {
		get {
			if(instance == null) {
				instance = new StatisticsManager();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Every parsed item across all levels; filterByLevel reuses these same objects, so progress
	/// set on them survives a refilter.
	/// </summary>
	public List<StatItem> statistics;
	/// <summary>
	/// Current-level items in XML order; an index here is the mission id used by
	/// getItemInCurrentLevel and CloseMissionByMoney.
	/// </summary>
	public List<StatItem> filteredByLevelItems;
	
	private bool initialized = false;
	
	private List<StatItem> achieveList;
	
	public void  initilaize()
	{
		// Makes repeat calls no-ops, so saved progress is replayed only once.
		if(initialized) {
			return;
		}
		
		var fileText = (TextAsset)Resources.Load("statItems");
        var stream = new MemoryStream(fileText.bytes);
        var document = XDocument.Load(stream);
		
		// Each item element needs type, subtype, goal and level attributes plus
		// fields/TranslatedString children keyed by lang; the explicit int casts throw on a
		// missing attribute, and ToDictionary throws on a repeated lang within one item.
		statistics = (from el in document.Root.Element("statItems").Elements("item")
							select new StatItem(){
								type = (string)el.Attribute("type"),
								subType = (string)el.Attribute("subtype"),
								goalValue = (int)el.Attribute("goal"),
								level = (int)el.Attribute("level"),
								translates = el.Element("fields").Elements("TranslatedString").Select(p=> 
		                         			new TranslatedString(){
											lang = (string)p.Attribute("lang"),
											name = (string)p.Element("name")
										}).ToDictionary(p=>p.lang)
							})
						.ToList();
		// Must run before the replay, because includeAction only walks filteredByLevelItems.
		filterByLevel();	
		
		if(File.Exists(Application.persistentDataPath + "/spacestatistics.dat")) {

            StatData data;
            using(FileStream file = File.Open(Application.persistentDataPath + "/spacestatistics.dat", FileMode.Open)) {
                data = readData(file);
            }

            foreach(StatItemSerializable item in data.items) {
				// Records saved at another level are skipped.
				if(item.level != GameManager.Instance.ScoreCoefficient) {
					continue;
				}
				// Replayed values are capped at each goal just as live actions are; this can
				// trigger a level-up from inside initilaize via checkIsFinisehd.
				includeAction(item.itemType, item.subType, item.currentValue, true);
            }
        }
		
		initialized = true;
	}
	
	public void save()
	{
		// With nothing to save, an existing file is left untouched.
		if(filteredByLevelItems == null || filteredByLevelItems.Count == 0) {
			return;
		}
		// Runs first so unfinished one_game missions drop to 0 and are then skipped below.
		ResetUnfinishedLevelMissions();
        FileStream file = File.Create(Application.persistentDataPath + "/spacestatistics.dat");
		
		StatData data = new StatData();

		List<StatItemSerializable> items = new List<StatItemSerializable>();
		foreach(StatItem item in filteredByLevelItems) {
			// Zero-progress items are not written.
			if(item.Value == 0) {
				continue;
			}
			
			StatItemSerializable savedItem = new StatItemSerializable();
			savedItem.itemType = item.type;
			savedItem.subType = item.subType;
			savedItem.currentValue = item.Value;
			// Stamped with the level that initilaize later compares against.
			savedItem.level = GameManager.Instance.ScoreCoefficient;
			items.Add(savedItem);
		}
		data.items = items.ToArray();
		writeData(file, data);
        file.Close();	
	}
	
	/// <summary>
	/// Layout: Int32 count, then per item two flagged strings, a Single value and an Int32 level;
	/// readData must read in exactly this order.
	/// </summary>
	private static void writeData(Stream stream, StatData data)
	{
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(data.items.Length);
		foreach(StatItemSerializable item in data.items) {
			writeString(writer, item.itemType);
			writeString(writer, item.subType);
			writer.Write(item.currentValue);
			writer.Write(item.level);
		}
		writer.Flush();
	}
	
	private static StatData readData(Stream stream)
	{
		StatData data = new StatData();
		List<StatItemSerializable> items = new List<StatItemSerializable>();
		// A truncated file raises EndOfStreamException, an IOException, so everything read so far
		// is discarded and an empty array returned.
		try {
			BinaryReader reader = new BinaryReader(stream);
			int count = reader.ReadInt32();
			for(int i = 0; i < count; i++) {
				StatItemSerializable item = new StatItemSerializable();
				item.itemType = readString(reader);
				item.subType = readString(reader);
				item.currentValue = reader.ReadSingle();
				item.level = reader.ReadInt32();
				items.Add(item);
			}
		} catch(IOException) {
			items.Clear();
		}
		data.items = items.ToArray();
		return data;
	}
	
	private static void writeString(BinaryWriter writer, string value)
	{
		// A presence flag precedes the length-prefixed string so null round-trips through
		// readString.
		writer.Write(value != null);
		if(value != null) {
			writer.Write(value);
		}
	}
	
	private static string readString(BinaryReader reader)
	{
		if(!reader.ReadBoolean()) {
			return null;
		}
		return reader.ReadString();
	}
	
	public void filterByLevel()
	{
		filteredByLevelItems = new List<StatItem>();
		foreach(StatItem item in statistics) {
			// At level 13 owning police_taxi, or at level 14 with upgrade_shield at 5, the
			// matching mission is marked with Value 1 while filtering.
			if(item.level == GameManager.Instance.ScoreCoefficient) {	
				if(GameManager.Instance.ScoreCoefficient == 13 && item.type == "buy_police" && 
					InventoryManager.Instance.carExist("police_taxi")) {				                                                       
					item.Value = 1;
				} else if(GameManager.Instance.ScoreCoefficient == 14 && item.type == "up_shiled_to_max" &&
					InventoryManager.Instance.upgradeItemValue("upgrade_shield") == 5) {
					item.Value = 1;
				}
				filteredByLevelItems.Add(item);
			}
		}
	}
	
	public StatItem getItemInCurrentLevel(int itemId)
	{
		// For a three-item list, ids -1 and 3 both give null.
		if(itemId < 0 || itemId > filteredByLevelItems.Count - 1) {
			return null;
		}
		return filteredByLevelItems[itemId];
	}
	
	/// <summary>
	/// Matching: the item's type must contain type as a substring; an item with a nonempty subType
	/// also needs a nonempty subtype contained in it, while an item with an empty subType accepts
	/// any subtype. Example: goal 10, Value 8, value 5 sets Value to 10 and shows the notification
	/// once.
	/// </summary>
	public void includeAction(string type, string subtype = "", float value = 1, bool installState = false)
	{
		if(!installState) {
			AchievementController.Instance.includeAction(type, subtype, value);
		}
		int i = 0;
		foreach(StatItem statItem in filteredByLevelItems) {
			// Counted before the filters, so i is the 1-based list position used in the
			// notification.
			i++;
			if(!statItem.type.Contains(type)) {
				continue;
			}
			
			if(statItem.subType != string.Empty && (subtype == string.Empty || !statItem.subType.Contains(subtype))) {
				continue;
			}
			
			// Completed items take no further progress.
			if(statItem.Value >= statItem.goalValue) {
				continue;
			}
			
			if(statItem.Value + value >= statItem.goalValue) {
				statItem.Value = statItem.goalValue;
				if(!statItem.isShown && !installState) {
					NotificationManager.Instance.showNotification("You finish Mission  " +  i.ToString(), null);
					statItem.isShown = true;
				}
			} else {
				statItem.Value += value;
			}
		}
		checkIsFinisehd();
	}
	
	public void ResetUnfinishedLevelMissions()
	{
		foreach(StatItem statItem in filteredByLevelItems) {	
			// Missions whose type contains "one_game" must be finished within one run; partial
			// progress is dropped.
			if(statItem.type.Contains("one_game") && statItem.Value < statItem.goalValue) {
					statItem.Value = 0;
			}		
		}
	}
	
	public void CloseMissionByMoney(int missionId)
	{
		// Ids past the end are ignored; the notification shows the 1-based number missionId + 1.
		if(missionId > filteredByLevelItems.Count - 1) {
			return;
		}
		
		StatItem statItem = filteredByLevelItems[missionId];
		statItem.Value = statItem.goalValue;
		NotificationManager.Instance.showNotification("You finish Mission " + (missionId + 1).ToString());
		statItem.isShown = true;
		checkIsFinisehd();
	}
	
	private void checkIsFinisehd()
	{
		int i = 0;
		foreach(StatItem statItem in filteredByLevelItems) {	
			if(statItem.isDone) {
				i++;
			}		
		}
		// The level rises only when exactly three items are done, after which the list is rebuilt
		// for the new level.
		if(i == 3) {
			GameManager.Instance.ScoreCoefficient += 1;
			NotificationManager.Instance.showNotification("Level UP!");
			GameManager.Instance.save();
			filterByLevel();
		}
	}
}

[System.Serializable]
class StatData
{
	/// <summary>
	/// Record array passed between save/initilaize and the hand-written binary writer and reader.
	/// </summary>
	public StatItemSerializable[] items;
}

[System.Serializable]
class StatItemSerializable
{
	public string itemType;
	public string subType;
	/// <summary>
	/// Same units as StatItem.Value; level holds ScoreCoefficient at save time.
	/// </summary>
	public float currentValue;
	public int level;
}
