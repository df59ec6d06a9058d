/*
 * A Unity component with empty Start and Update, so it adds no behavior.
 */
using UnityEngine;

public class QarExtractor : MonoBehaviour {

	void Start () 
	{
		
	}
	
	void Update () {
	
	}
}
