/*
 * Base of all actors. Style and Position are static and shared: ParseXML overwrites them and each
 * Create reads them right after, so the two calls must stay together.
 */
using System.Xml;
using UnityEngine;

public class Actor : MonoBehaviour
{
	public static string Style;
	public static Vector3 Position;

	public Globals.eActorTypes Type;
	public Animator _anim;
	public SpriteRenderer _rend;

	public static void ParseXML(XmlNode node)
	{
		// The node must have a Style attribute. X and Y default to 0, so X="120" alone gives (120,
		// 0, 0).
		Style = node.Attributes["Style"].Value;
		Position = new Vector3(GetParamInt(node, "X", 0), GetParamInt(node, "Y", 0), 0f);
	}

	public static int GetParamInt(XmlNode node, string name, int def)
	{
		XmlAttribute attr = node.Attributes[name];
		if (attr == null)
		{
			return def;
		}
		return int.Parse(attr.Value);
	}
}
