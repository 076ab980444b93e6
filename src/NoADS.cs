/*
 * Opens NoADSWindow once, when this component starts.
 */
using UnityEngine;


public class NoADS : MonoBehaviour {
	
	void Start () {
		NoADSWindow.OpenWindow();
	}
}
