/*
 * When Wave is called, it punch-rotates every Transform from GetComponentsInChildren, this
 * object's own included, at most once per delay seconds. Each transform draws a random power from
 * 0.5 to 2 that scales the punch time. For each enabled axis it gets one PunchRotation of 90 ×
 * amplitud degrees.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class WaveFlowers : MonoBehaviour
{
    public float amplitud = 1f;
    public float time = 1f;
    public float delay = 1f;
    public bool x = true;
    public bool y;
    public bool z;
    private Transform[] flowers;
    private float power;
    private float lastWaveTime;
    
    public virtual void Start()
    {
        flowers = gameObject.GetComponentsInChildren<Transform>();
    }
    
    public virtual void Wave()
    {
        // Calls within delay seconds of the last accepted wave are ignored; because lastWaveTime
        // starts at 0, calls in the first delay seconds of play are ignored too.
        if (Time.time - lastWaveTime > delay)
        {
            for (int i = 0; i < flowers.Length; i++)
            {
                // One power per transform is shared by all its axes, so with time 1 its punches
                // last 0.5 to 2 s.
                power = UnityEngine.Random.Range(0.5f,2);
                if (x)
                {
                    var set = new Hash();
                    set.Add("x", 90 * amplitud);
                    set.Add("time", time * power);
                    iTween.PunchRotation(flowers[i].gameObject,set);
                }

                if (y)
                {
                    var set = new Hash();
                    set.Add("y", 90 * amplitud);
                    set.Add("time", time * power);
                    iTween.PunchRotation(flowers[i].gameObject,set);
                }

                if (z)
                {
                    var set = new Hash();
                    set.Add("z", 90 * amplitud);
                    set.Add("time", time * power);
                    iTween.PunchRotation(flowers[i].gameObject,set);
                }
            }

            lastWaveTime = Time.time;
        }
    }
}
