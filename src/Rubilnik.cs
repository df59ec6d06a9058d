/*
 * Operates a lever that the hero triggers with the r key when within distance. The lever swings,
 * plays a sound, sends a message to the object found by the action name, and spins three mechanism
 * objects for two seconds. Start looks up that object and creates a hidden Flecha marker.
 * GetDistance, repeated every second, shows the marker and requests a hint when the hero is near.
 * The first Action removes the marker; with oneTime set, later presses do nothing.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Rubilnik : MonoBehaviour {
	public GameObject rubilnik;
	public float angle = 40.0f;
	public GameObject mexanizm1,mexanizm2,mexanizm3;
	/// <summary>
	/// The action string is both the name of the target object and the message sent when argument
	/// is non-empty; without an argument the message "Action" is sent.
	/// </summary>
	public string action = "Action";
	public string argument;
	public bool oneTime = false;
	public float distance = 3.0f;
	private GameObject actionObject;
	
	private Transform _transform;
	
	private GameObject flecha;
	
	private AudioClip rubilnikClip;
	
	// Use this for initialization
	public virtual void Awake () 
	{
		_transform = transform;
		gameObject.AddComponent(typeof(AudioSource));
	}
	
	public virtual void Start () 
	{
		actionObject = GameObject.Find(action);
		flecha = Instantiate(Resources.Load("Flecha"),_transform.position+new Vector3(0,2f,0),Quaternion.identity) as GameObject;
		flecha.SetActive(false);
		
		rubilnikClip = Resources.Load("Sounds/rubilnik") as AudioClip;
		// GetDistance starts after 3 s and repeats each second until Action cancels it.
		InvokeRepeating("GetDistance",3,1f);
	}
	
	public virtual void Update () 
	{
		// The "r" key triggers the lever when the hero is within its distance.
		if(Input.GetKeyDown("r") && Vector3.Distance(PlayerMovementMotor._transform.position,_transform.position)<=distance) StartCoroutine(Action());
		
		// Volume changes only when it disagrees with isSound: it becomes 1 when isSound is not 1,
		// and 0 when it is.
		if(Mathf.Abs(GlobalVars.isSound-1)!=0 && audio.volume==0)
			audio.volume = 1;
		else 
			if(Mathf.Abs(GlobalVars.isSound-1)==0 && audio.volume==1)
				audio.volume = 0;
	}
	
	public virtual IEnumerator Action()
	{
		// Destroy is deferred to the end of the frame, so on the first press flecha still compares
		// non-null and the action runs. Later presses see null and stop when oneTime is set.
		if(flecha)
		{
			CancelInvoke();
			Destroy(flecha);
		}
		
		if(flecha==null && oneTime)	
			yield break;
		if(oneTime)	
			gameObject.tag = string.Empty;
		// iTween takes the vector as Euler angles. For example, with forward (0,0,1) and angle 40,
		// the target is (0,0,40).
		iTween.RotateTo(rubilnik,transform.forward*angle,1);
		audio.clip = rubilnikClip;
		audio.Play();
		yield return new WaitForSeconds(0.5f);
		if(!oneTime)
			iTween.RotateTo(rubilnik,Vector3.zero,1);
		if(actionObject)// функция нажата и жива
		{
			if(argument!=null && argument!=string.Empty)
				actionObject.SendMessage(action,argument);
			else
				actionObject.SendMessage("Action");
		}
		
		float startTime = Time.time;
		
		// Spin speed grows with elapsed time, for example about 50 degrees per second at 1 s and
		// 100 at 2 s.
		while(Time.time-startTime<2)
		{
			mexanizm1.transform.Rotate(Vector3.forward*Time.deltaTime*(Time.time-startTime)*50);
			mexanizm2.transform.Rotate(Vector3.forward*Time.deltaTime*(Time.time-startTime)*50);
			mexanizm3.transform.Rotate(Vector3.forward*Time.deltaTime*(Time.time-startTime)*50);
			yield return null;
		}
	}
	
	public virtual void GetDistance()
	{
		if(Vector3.Distance(PlayerMovementMotor._transform.position,_transform.position)<=distance)
		{
			// The marker and the hint appear only when the marker changes from hidden to shown,
			// not on every repeat.
			if(!flecha.activeSelf)
			{
				flecha.SetActive(true);
				
				if(GlobalVars.helpManager)
					GlobalVars.helpManager.SendMessage("ShowText",new Vector2(13,10));
			}
		}
		else
			flecha.SetActive(false);
	}
}
