/*
 * Takes hits and, once its health is spent, opens and throws out a timed burst of prefabs loaded
 * from Resources. Awake sets up the hit and open animation states. Start spawns a Flecha marker
 * above the object and polls the player's distance every second to show or hide it. Each Hit
 * spawns a RipEffect and spends one health. The hit after health reaches zero sets isOpen, removes
 * the marker, stops polling and starts ThrowKopek, which lifts the body, plays the open animation
 * and spawns the prefabs one by one. Update mirrors GlobalVars.isSound into the audio volume.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SundukAnimation : MonoBehaviour
{
    public ParticleEmitter lightBeams;
    /// <summary>
    /// Hits taken before opening: each Hit above zero spends one, so with 3 the fourth hit opens
    /// it.
    /// </summary>
    public int health = 3;
    public float distance = 3f;
    public AudioClip openClip;
    public AudioClip coinsClip;
    /// <summary>
    /// Set by the opening hit, so later hits at zero health only spawn the effect.
    /// </summary>
    private bool isOpen;
    private GameObject flecha;
    private Transform _transform;
    
    public virtual void Awake()
    {
        lightBeams.emit = false;
        // Both states sit on layer 1 with WrapMode.Once, so a hit or open clip plays once at
        // double speed above base-layer animations.
        var state = animation["hit"];
        state.speed = 2;
        state.layer = 1;
        state.enabled = false;
        state.wrapMode = WrapMode.Once;
        state = animation["open"];
        state.speed = 2;
        state.layer = 1;
        state.enabled = false;
        state.wrapMode = WrapMode.Once;
        _transform = transform;
    }
    
    public virtual void Start()
    {
        // The marker is placed 2 units above the start position and is not parented, so it stays
        // put if this object moves.
        flecha = Instantiate(Resources.Load("Flecha"), _transform.position + new Vector3(0, 2, 0), Quaternion.identity) as GameObject;
        flecha.SetActive(false);
        // GetDistance first runs after 3 s and then every second, until Hit cancels it on opening.
        InvokeRepeating("GetDistance", 3, 1);
    }
    
    public virtual void Update()
    {
        // Volume goes to 0 when GlobalVars.isSound equals 1 and to 1 otherwise; only a volume of
        // exactly 0 or 1 is switched.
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
            // The help text is requested only when the marker turns on, not on every poll in
            // range.
            if (!flecha.activeSelf)
            {
                flecha.SetActive(true);
                if (GlobalVars.helpManager)
                    GlobalVars.helpManager.SendMessage("ShowText", new Vector2(0, 10));
            }
        }
    }
    
    public virtual void Hit(Vector3 pos)
    {
        // Every call, even after opening, spawns a RipEffect at the hit point and destroys it
        // after 1 s.
        Destroy(Instantiate(Resources.Load("RipEffect"), pos, Quaternion.identity), 1);
        if (health > 0)
        {
            health--;
            animation.Play("hit");
        }
        else
        {
            if (!isOpen)
            {
                isOpen = true;
                Destroy(flecha);
                // CancelInvoke stops the GetDistance polling, which uses the marker just
                // destroyed.
                CancelInvoke();
                StartCoroutine(ThrowKopek());
                audio.PlayOneShot(openClip);
            }
        }
    }
    
    public virtual IEnumerator ThrowKopek()
    {
        // An upward force of 200 lifts the body one second before the open animation plays.
        rigidbody.AddForce(new Vector3(0, 2, 0) * 100);
        yield return new WaitForSeconds(1);
        animation.Play("open");
        lightBeams.emit = true;
        yield return new WaitForSeconds(1);
        GameObject kopek = null;
        // Int Random.Range excludes its maximum, so this gives 4 or 5 Kopek1 spawns; the next
        // loops give 3–4, 2–3 and 1–2, for 10 to 14 spawns at 0.1 s apart.
        var rand = UnityEngine.Random.Range(4, 6);
        int i = 0;
        while (i < rand)
        {
            kopek = Instantiate(Resources.Load("Kopek1"),
                _transform.position, Quaternion.identity) as GameObject;
            // Ignoring collision with this collider lets each spawn leave from inside it.
            Physics.IgnoreCollision(collider, kopek.collider);
            // The force spans x −30 to 30, y 200 and z 50 to 100, throwing each spawn up and along
            // +z.
            kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
            audio.PlayOneShot(coinsClip);
            yield return new WaitForSeconds(0.1f);
            i++;
        }
        rand = UnityEngine.Random.Range(3, 5);
        int j = 0;
        while (j < rand)
        {
            kopek = Instantiate(Resources.Load("Kopek2"),
                _transform.position, Quaternion.identity) as GameObject;
            Physics.IgnoreCollision(collider, kopek.collider);
            kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
            audio.PlayOneShot(coinsClip);
            yield return new WaitForSeconds(0.1f);
            j++;
        }
        rand = UnityEngine.Random.Range(2, 4);
        int l = 0;
        while (l < rand)
        {
            kopek = Instantiate(Resources.Load("Kopek3"),
                _transform.position, Quaternion.identity) as GameObject;
            Physics.IgnoreCollision(collider, kopek.collider);
            kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
            audio.PlayOneShot(coinsClip);
            yield return new WaitForSeconds(0.1f);
            l++;
        }
        rand = UnityEngine.Random.Range(1, 3);
         int k = 0;
        while (k < rand)
        {
            kopek = Instantiate(Resources.Load("Kopek4"),
                _transform.position, Quaternion.identity) as GameObject;
            Physics.IgnoreCollision(collider, kopek.collider);
            kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
            audio.PlayOneShot(coinsClip);
            yield return new WaitForSeconds(0.1f);
            k++;
        }
        rand = UnityEngine.Random.Range(0, 1);
       int m = 0;
        while (m < rand)
        {
            kopek = Instantiate(Resources.Load("Kopek5"),
                _transform.position, Quaternion.identity) as GameObject;
            Physics.IgnoreCollision(collider, kopek.collider);
            kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
            audio.PlayOneShot(coinsClip);
            yield return new WaitForSeconds(0.1f);
            m++;
        }
        // Vida, Shield and Hammer follow on every opening, spawned 3 units above the Kopek
        // prefabs.
        kopek = Instantiate(Resources.Load("Vida"),
            transform.position + new Vector3(0, 3, 0), Quaternion.identity) as GameObject;
        Physics.IgnoreCollision(collider, kopek.collider);
        kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
        yield return new WaitForSeconds(0.1f);
        kopek = Instantiate(Resources.Load("Shield"),
            transform.position + new Vector3(0, 3, 0), Quaternion.identity) as GameObject;
        Physics.IgnoreCollision(collider, kopek.collider);
        kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
        yield return new WaitForSeconds(0.1f);
        kopek = Instantiate(Resources.Load("Hammer"),
            transform.position + new Vector3(0, 3, 0), Quaternion.identity) as GameObject;
        Physics.IgnoreCollision(collider, kopek.collider);
        kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
        // SuperHit is added only while the player's static superHit flag is false.
        if (!PlayerMovementMotor.superHit)
        {
            kopek = Instantiate(Resources.Load("SuperHit"),
                transform.position + new Vector3(0, 3, 0), Quaternion.identity) as GameObject;
            Physics.IgnoreCollision(collider, kopek.collider);
            kopek.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 2, UnityEngine.Random.Range(0.5f, 1)) * 100);
        }
        // The beams keep emitting for one more second after the last spawn.
        yield return new WaitForSeconds(1);
        lightBeams.emit = false;
    }
}
