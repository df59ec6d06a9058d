/*
 * Every half second this restarts the animation on all objects tagged "Psher". A second coroutine
 * replays this object's sound once per clip length plus half a second.
 */
using UnityEngine;
using System.Collections;

public class PushManager : MonoBehaviour {

	private GameObject[] _gameObjects;
	private float length;

	// Use this for initialization
	void Start () 
	{
		_gameObjects = GameObject.FindGameObjectsWithTag("Psher");
		length = _gameObjects[0].animation["Take 001"].length;
		Debug.Log(length);
		StartCoroutine("Manager");
		StartCoroutine("AudioManager");
	}
	
	IEnumerator Manager () {
		while(true)
		{
			for(int i=0;i<_gameObjects.Length;i++)
				_gameObjects[i].animation.Play();
			yield return new WaitForSeconds(.5f);
		}
	}
	
	IEnumerator AudioManager () {
		while(true)
		{
			this.audio.Play();
			// With a 2 s clip, the sound repeats every 2.5 s.
			yield return new WaitForSeconds (length + .5f);
		}
	}
}
