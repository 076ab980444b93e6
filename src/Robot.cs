/*
 * Replays one animation state on the object's Animator at random intervals, using a coroutine flag
 * that Update consumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Robot : MonoBehaviour
{
    bool _trigger;
    Animator _animator;

    [SerializeField]
    public string Anim;

    void Start()
    {
        _animator = GetComponent<Animator>();
        StartCoroutine("Moving");
    }

    void Update()
    {
        if (_trigger)
        {
            _animator.CrossFade(Anim, 0f, 0, 0f);
            StartCoroutine("Moving");
        }
    }

    /// <summary>
    /// Restarting clears the flag at once, so each wait of 3 to 7 seconds yields one crossfade.
    /// </summary>
    IEnumerator Moving()
    {
        _trigger = false;
        yield return new WaitForSeconds(UnityEngine.Random.Range(3, 8));
        _trigger = true;
    }
}
