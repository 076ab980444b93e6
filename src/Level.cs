/*
 * Loads one level: resets the per-level counts, sets the background sprite for the current set,
 * then reads the level's XML asset and passes each top-level child element to the matching actor's
 * Create by element name. Each ActorSoul element adds one soul to save. Any exception, such as a
 * missing asset or bad XML, returns false, and actors already created stay in the scene.
 */
using System;
using System.Xml;
using UnityEngine;


public class Level : MonoBehaviour {
	/// <summary>
	/// Holds a record per level, 20 per set across five sets, read at index (set − 1) × 20 + level
	/// − 1.
	/// </summary>
	public static int[] LevelRecords = new int[] {
		220,
		260,
		341,
		342,
		464,
		379,
		312,
		491,
		479,
		138,
		284,
		360,
		275,
		260,
		114,
		268,
		358,
		249,
		200,
		281,
		208,
		187,
		124,
		198,
		168,
		188,
		209,
		271,
		241,
		233,
		241,
		374,
		420,
		272,
		215,
		203,
		327,
		221,
		394,
		361,
		274,
		221,
		201,
		155,
		301,
		222,
		349,
		376,
		339,
		513,
		390,
		374,
		370,
		235,
		243,
		157,
		181,
		187,
		170,
		451,
		209,
		139,
		140,
		132,
		194,
		381,
		194,
		189,
		213,
		170,
		172,
		180,
		174,
		175,
		214,
		194,
		246,
		370,
		336,
		370,
		201,
		213,
		296,
		213,
		278,
		190,
		338,
		209,
		274,
		357,
		206,
		201,
		219,
		302,
		169,
		280,
		233,
		206,
		308,
		295
	};

	public static int SoulsToSave = 0;
	/// <summary>
	/// Load does not reset this, so it keeps the previous level's value when a file has no Level
	/// element.
	/// </summary>
	public static int LevelRecord = 0;
	public static bool IsTrader = false;
	public static int Souls4Wood = 0;
	public static int Stations4Wood = 0;
	public static int Souls4Water = 0;
	public static int Stations4Water = 0;
	
	public static bool Load()
	{
		SoulsToSave = 0;
		IsTrader = false;
		Souls4Wood = 0;
		Stations4Wood = 0;
		Souls4Water = 0;
		Stations4Water = 0;

		Sprite backgroundSprite = (Sprite)Resources.Load("Background_" + Game.LevelSet, typeof(Sprite));
		
		GameObject back =  GameObject.FindGameObjectWithTag("Background");
		back.GetComponent<SpriteRenderer>().sprite = backgroundSprite;
		
		XmlDocument xmlDoc = new XmlDocument();
		// The "#,0" format gives the plain number for small values, e.g. set 1 level 6 loads
		// Data/Set_1/Level_1_6.
		string fileName = string.Format("Data/Set_{0}/Level_{0}_{1}", Game.LevelSet.ToString("#,0"), Game.LevelNo.ToString("#,0"));
		
		try
		{
			TextAsset txt = (TextAsset) Resources.Load(fileName);
			xmlDoc.LoadXml(txt.text);
			XmlNodeList nList = xmlDoc.FirstChild.ChildNodes;
			foreach(XmlNode node in nList)
			{
				// Element names not listed below are skipped.
				switch (node.Name)
				{
				case "ActorKettle":
					Kettle.Create(node);
					break;
				case "ActorWheel":
				case "ActorWood":
				case "ActorCoal":
				case "ActorPump":
				case "ActorCage":
					Station.Create(node);
					break;
				case "ActorSoul":
					Soul.Create(node);
					SoulsToSave++;
					break;
				case "ActorMonster":
					Monster.Create(node);
					break;
				case "ActorResource":
					Resource.Create(node);
					break;
				case "ActorSpell":
					Spell.Create(node);
					break;
				case "Level":
					// For set 1, level 6 this reads index 0 × 20 + 6 − 1 = 5.
					int pos = (Game.LevelSet - 1) * 20 + Game.LevelNo - 1;
					LevelRecord = LevelRecords[pos];
					break;
				}
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);

			return false;
		}
	
		return true;
	}
}
