/*
 * A coin pot that pays 20 coins once. The first touch starts its destroy animation, sound and
 * flying coins, and the animation-finish handlers remove the PointLight child and finally the pot.
 */
using UnityEngine;

public class PotWithMoney : MonoBehaviour 
{
    bool _WasTouched;
	// Use this for initialization
	void Start () 
    {
        _WasTouched = false;
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void OnBeginTouch()
    {
        if (_WasTouched)
            return;
        _WasTouched = true;
        GetComponent<Animator>().SetTrigger("DestroyTrigger");
        Game.Play(Game.game.SoundCoins);

        GameObject go = (GameObject)Instantiate(Resources.Load("FlyingCoins"));
        go.transform.position = transform.position;

        Game.AddCoins(20);
    }

    public void OnAnimFinish_Show()
    {
        DestroyLightEffect();
    }

    public void OnAnimFinish_Destroy()
    {
        DestroyLightEffect();
        Destroy(gameObject);
    }

    private void DestroyLightEffect()
    {
        GameObject go = gameObject.FindChildByName("PointLight");
        if (go != null)
        {
            // Deactivating first hides the light at once, since Destroy only removes it at the end
            // of the frame.
            go.SetActive(false);
            Destroy(go);
        }
    }
}
