/*
 * One leaderboard row. Start copies Order, Score and PlayerName into the child TextMeshes of the
 * same names and tints all three with ColorText. The fields must be set before Start runs, as
 * LeaderBoard does right after Instantiate, and later changes are not shown.
 */
using System;
using UnityEngine;

public class LBPlayerItem : MonoBehaviour
{
	public int Order = 0;
	public String PlayerName; 
	public String Score;
	public Color ColorText = Color.white;

	// Use this for initialization
	void Start ()
	{
		gameObject.FindChildByName("Order").GetComponent<TextMesh>().text = Order.ToString();
		gameObject.FindChildByName("Score").GetComponent<TextMesh>().text = Score.ToString();
		gameObject.FindChildByName("PlayerName").GetComponent<TextMesh>().text = PlayerName;
		gameObject.FindChildByName("Order").GetComponent<TextMesh>().color = ColorText;
		gameObject.FindChildByName("Score").GetComponent<TextMesh>().color = ColorText;
		gameObject.FindChildByName("PlayerName").GetComponent<TextMesh>().color = ColorText;
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
