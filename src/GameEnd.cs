using UnityEngine;
using Holoville.HOTween;

public class GameEnd : MonoBehaviour
{
  	// Use this for initialization
  	void Start ()
  	{
  		// Initialises HOTween before the tween below is created.
  		HOTween.Init( false, true, true );
		// Needs an object named "Winner"; it scales to 1.1 and back every 0.55 seconds forever,
		// and the omitted z becomes 0.
		HOTween.To( GameObject.Find( "Winner" ).transform, 0.55f, 
            new TweenParms().Prop( "localScale", new Vector3( 1.1f, 1.1f ) ) 
            .Loops( -1, LoopType.Yoyo ).Ease( EaseType.EaseOutSine ) );
  	}

  	// Update is called once per frame
  	void Update ()
  	{

  	}
}
