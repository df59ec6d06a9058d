/*
 * Start hides banali, finds ActionManager, spawns a Flecha marker and polls the player's distance
 * every second. Within range, each poll shows the marker and requests a help text chosen by
 * GlobalVars.banali1. When it runs, Action reveals banali, slides and turns it, and plays the key
 * sound. It then sends the action message to ActionManager and clears banali1. Update also mirrors
 * GlobalVars.isSound into the added AudioSource's volume.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Zamok : MonoBehaviour
{
    private GameObject actionObject;
    public string action = "Action";
    public string argument;
    public GameObject banali;
    public float distance = 3f;
    private bool isOpen;
    private GameObject flecha;
    private Transform _transform;
    private AudioClip keyClip;
    
    public virtual void Awake()
    {
        _transform = transform;
        // The AudioSource is added in Awake so audio exists before Update and Action use it.
        gameObject.AddComponent(typeof(AudioSource));
    }
    
    public virtual void Start()
    {
        banali.SetActive(false);
        actionObject = GameObject.Find("ActionManager");
        flecha = Instantiate(Resources.Load("Flecha"),
            _transform.position + new Vector3(0, 2, 0), Quaternion.identity) as GameObject;
        flecha.SetActive(false);
        keyClip = Resources.Load("Sounds/key") as AudioClip;
        InvokeRepeating("GetDistance", 3, 1);
    }
    
    public virtual void Update()
    {
        // The y key also starts the opening when the hero is within its distance.
        if (Input.GetKeyDown("y") && Vector3.Distance(PlayerMovementMotor._transform.position, _transform.position) <= distance) { StartCoroutine(Action()); }
        if (Mathf.Abs(GlobalVars.isSound - 1) != 0 && audio.volume == 0)
            audio.volume = 1;
        else
        {
            if (Mathf.Abs(GlobalVars.isSound - 1) == 0 && audio.volume == 1)
                audio.volume = 0;
        }
    }
    
    public virtual void GetDistance()
    {
        if (Vector3.Distance(PlayerMovementMotor._transform.position, _transform.position) > distance)
            flecha.SetActive(false);
        else
        {
            if (!flecha.activeSelf)
                flecha.SetActive(true);
            // Unlike the marker, the help text is requested on every poll while the player stays
            // in range.
            if (GlobalVars.helpManager)
            {
                if (!GlobalVars.banali1)
                    GlobalVars.helpManager.SendMessage("ShowText", new Vector2(1, 5));
                else
                    GlobalVars.helpManager.SendMessage("ShowText", new Vector2(5, 5));
            }
        }
    }
    
    public virtual IEnumerator Action()
    {
        // Without the key, or once opening, nothing happens.
        if (!GlobalVars.banali1 || isOpen)
            yield break;
        // isOpen is set before the first yield, so another start, such as a second y press, exits
        // at once.
        isOpen = true;
        if (flecha)
        {
            // CancelInvoke stops GetDistance before the marker it uses is destroyed.
            CancelInvoke();
            Destroy(flecha);
        }

        banali.SetActive(true);
        gameObject.tag = string.Empty;
        // banali slides 0.7 units along −x over 1 s, then turns 90° about x over the next second.
        iTween.MoveAdd(banali, Vector3.right * -0.7f, 1);
        yield return new WaitForSeconds(1);
        iTween.RotateAdd(banali, new Vector3(90, 0, 0), 1);
        audio.clip = keyClip;
        audio.Play();
        yield return new WaitForSeconds(0.5f);
        if (actionObject)
        {
            // With no argument set, the message is sent without a parameter.
            if (argument != null && argument != string.Empty)
                actionObject.SendMessage(action, argument);
            else
                actionObject.SendMessage(action);
        }
        // banali1 is cleared only after the message is sent, so the flag is spent once per
        // opening.
        GlobalVars.banali1 = false;
    }
}
