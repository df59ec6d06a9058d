/*
 * Counts down the qar objects still to be activated and opens the door when none remain. Activate
 * makes an object solid, flashes the camera, and plays an effect and a sound. Two seconds later it
 * re-skins the object and decrements qarer, which Update polls to start DoorOpen. On Level11 it
 * also places temporary arrows and swaps in localized help text.
 */
using UnityEngine;
using System.Collections;

public class QarerManager : MonoBehaviour {
	public Material _material;
	
	public int qarer;
	
	private GameObject _camera;
	
	private bool flag;
	
	//audio
	private AudioClip qarClip;
	private AudioClip holyClip;
	
	private Transform center;
	
	private Transform[] qars;
	
	//arrows
	private GameObject flecha;

	// Use this for initialization
	void Awake()
	{
		_camera = Camera.main.gameObject;
		
		// Publishes the count set in the inspector early. Later decrements of qarer are not copied
		// back to GlobalVars.
		GlobalVars.qarCount = qarer;
		
		// Supplies the AudioSource that Update's mute toggle and Activate rely on.
		this.gameObject.AddComponent(typeof(AudioSource));
	}
	
	void Start () 
	{
		qarClip = Resources.Load("Sounds/qarmagic") as AudioClip;
		
		center = GameObject.Find("HolyFireCenter").transform;
		
		if(GlobalVars.loadingLevel == "Level11"){
			Destroy (Instantiate (Resources.Load ("Flecha"), center.position + new Vector3(0, 2,0), Quaternion.identity), 19f);
			
			qars = GameObject.Find("Qarer").GetComponentsInChildren<Transform>();
			// Index 0 is the Qarer object's own Transform, which GetComponentsInChildren includes,
			// so the loop starts at 1.
			for(int a=1;a<qars.Length;a++)
			{
				if(qars[a].name == "Qar4")
					continue;
				Destroy (Instantiate (Resources.Load ("Flecha"), qars[a].position + new Vector3(0, 2,0), Quaternion.identity), 19f);
			}
		}
	}
	
	void Update () {
		// flag limits the automatic door opening to a single start.
		if(qarer <= 0 && !flag)
		{
			flag = true;
			StartCoroutine("DoorOpen");
		}
		
		// An isSound of exactly 1 mutes the source and any other value unmutes it. Only volumes of
		// exactly 0 or 1 are flipped.
		if(System.Math.Abs(GlobalVars.isSound - 1) != 0 && audio.volume == 0)
			audio.volume = 1;
		else if(System.Math.Abs(GlobalVars.isSound - 1) == 0 && audio.volume == 1)
			audio.volume = 0;
		
		// The P key starts DoorOpen directly, ignoring qarer and flag.
		if(Input.GetKeyDown("p"))
			StartCoroutine("DoorOpen");
	}
	
	IEnumerator Activate(GameObject obj)
	{
		// A solid collider no longer raises trigger contacts, so the same object is not activated
		// again.
		obj.collider.isTrigger = false;
		_camera.SendMessage("Flash", new Color(1,1,1,.3f));
		Destroy(Instantiate(Resources.Load("ManaBlue"), obj.transform.position, Quaternion.identity),2.0f);
		audio.clip = qarClip;
		audio.Play();
		yield return new WaitForSeconds(2);
		obj.renderer.material = _material;
		qarer--;
	}
	
	IEnumerator DoorOpen()
	{
		GameObject actionManager = GameObject.Find("ActionManager");
		actionManager.SendMessage("ActionManager", "Action4");
		GlobalVars.action = "DoorOpen";
		
		if(GlobalVars.loadingLevel == "Level11")
		{
			Destroy(GlobalVars.helpManager);
			yield return new WaitForSeconds(1);
			GameObject help = null;
			if(GlobalVars.lang == "es")
				help = Instantiate(Resources.Load("HelpTextEs"), new Vector3(0.5f, 0.15f, 0), Quaternion.identity) as GameObject;
			else if(GlobalVars.lang == "cn")
				help = Instantiate(Resources.Load("HelpTextCn"), new Vector3(0.5f, 0.15f, 0), Quaternion.identity) as GameObject;
			else if(GlobalVars.lang == "ru")
				help = Instantiate(Resources.Load("HelpTextRu"), new Vector3(0.5f, 0.15f, 0), Quaternion.identity) as GameObject;
			else if(GlobalVars.lang == "pr")
				help = Instantiate(Resources.Load("HelpTextPr"), new Vector3(0.5f, 0.15f, 0), Quaternion.identity) as GameObject;
			else if(GlobalVars.lang == "it")
				help = Instantiate(Resources.Load("HelpTextIt"), new Vector3(0.5f, 0.15f, 0), Quaternion.identity) as GameObject;
			else
				help = Instantiate(Resources.Load("HelpText"), new Vector3(0.5f, 0.15f, 0), Quaternion.identity) as GameObject;
			help.SendMessage("ShowText", 2);
			Destroy(help, 8f);
			yield break;
		}
	}
	
}
