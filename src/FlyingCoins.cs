/*
 * Moves the object straight at TargetPos at 600 units per second and destroys it on arrival. The
 * default target is the CoinScore sprite's spot in the game scene.
 */
using UnityEngine;

public class FlyingCoins : MonoBehaviour
{
	public Vector3 TargetPos = new Vector3(560f, 394f, 0f);

	private const float SPEED = 600f;

	void Update()
	{
		transform.position = Vector3.MoveTowards(transform.position, TargetPos, SPEED * Time.deltaTime);
		// MoveTowards never overshoots, so the position becomes exactly TargetPos and this test is
		// met.
		if (transform.position == TargetPos)
		{
			Destroy(gameObject);
		}
	}
}
