/*
 * Handles use on a pickup. Action saves this object's name to GlobalVars.pickedQar and hides the
 * "use" GUI texture. It then lifts the object half a unit and shrinks it to zero over 0.75 s,
 * destroying it one second later.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class UseButtonManager : MonoBehaviour
{
    private GameObject qarObject;
    private Vector2 worldPos;
    public Vector2 offset;
    private GUITexture useButton;
    
    public virtual void Awake()
    {
    }
    
    /// <summary>
    /// The hero's use on this pick-up (PlayerMovementMotor sends Action to the object next to it).
    /// </summary>
    public virtual void Action()
    {
        qarObject = gameObject;
        // GameObject.Find only returns an active object named "use"; if there is none, the
        // guiTexture access here fails.
        useButton = GameObject.Find("use").guiTexture;
        StartCoroutine(PickUpQar());
    }
    
    public virtual IEnumerator PickUpQar()
    {
        if (qarObject != null)
        {
            useButton.enabled = false;
            GlobalVars.pickedQar = qarObject.name;
            // The collider is switched off before the tween, so the shrinking object takes no
            // further contacts.
            qarObject.collider.enabled = false;
            iTween.MoveTo(qarObject, transform.position + new Vector3(0, 0.5f, 0), 0.75f);
            iTween.ScaleTo(qarObject, Vector3.zero, 0.75f);
            yield return new WaitForSeconds(1);
            Destroy(qarObject);
        }
    }
}
