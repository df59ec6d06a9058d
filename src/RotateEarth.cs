/*
 * Runs a level-select globe: it restores the saved progress for the current planet, reveals the
 * reached level markers with their paths, and turns the globe so the selected marker faces the
 * camera. Start reads PlayerPrefs and launches ActiveLevels, which deactivates levels above the
 * saved one and calls SetLevel or SetBonusLevel; those set currentLevel and the target angles
 * through LatLon. Update handles clicks on the GUI buttons and raycasts to markers or the play
 * button, while PlayerTouchControl lets a finger drag rotate the pivot. LateUpdate eases the globe
 * toward the target only while isMoving is false, so a drag suspends the automatic turn until a
 * marker or the flag is tapped.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RotateEarth : MonoBehaviour {
	
	/// <summary>
	/// Globe orientation in degrees. LateUpdate eases the current values toward the targets, and
	/// LatLon writes the targets.
	/// </summary>
	private float currentLat;
	private float currentLon;
	private float targetLat;
	private float targetLon;
	private RaycastHit hit;
	private LayerMask layerMask;
	/// <summary>
	/// The selected marker. A hit on the play button loads the scene named after it, and ScaleAnim
	/// pulses it.
	/// </summary>
	private GameObject currentLevel;
	
	public Transform nubes;
	
	private GameObject play;
	
	/// <summary>
	/// isMoving is true during a drag and stops LateUpdate's automatic turn. isKnopka is true from
	/// a press on a marker until the button is released, and it keeps that press from also dragging
	/// the globe.
	/// </summary>
	private bool isMoving=false;
	private bool isKnopka=false;
	
	public Transform pivot;
	
	public GameObject level1;
	public GameObject level2;
	public GameObject klevel2;
	
	public GameObject level3;
	public GameObject klevel3;
	
	public GameObject level4;
	public GameObject klevel4;
	
	public GameObject level5;
	public GameObject klevel5;
	
	public GameObject level6;
	public GameObject klevel6;
	
	public GameObject level7;
	public GameObject klevel7;
	
	public GameObject level8;
	public GameObject klevel8;
	
	public GameObject level9;
	public GameObject klevel9;
	
	private int lastLevel;
	/// <summary>
	/// The marker of the most recently reached level; the flag button turns the globe back to it.
	/// </summary>
	private GameObject currentLastLevel;
	
	private AudioClip knopka;
	private AudioClip click;
	
	public GUITexture drosh; 
	public GUITexture back;
	public GUITexture shop;  
	
	public GUITexture flag; 
	public GUITexture mode; 
	
	/// <summary>
	/// Keeps the flag's starting texture so it can be restored after the flag is used.
	/// </summary>
	private Texture gflag;
	
	public Texture sdrosh, bdrosh, sback, bback, sshop, bshop, sflag, bflag, seasy, snormal, beasy, bnormal;
	
	// Use this for initialization
	public virtual void Awake () 
	{

		// The music object is created once and survives scene loads, so coming back to this scene
		// does not start a second copy while GlobalVars.fondMusic still refers to it.
		if(!GlobalVars.fondMusic)
		{
			GlobalVars.fondMusic = Instantiate(Resources.Load("FondMusic"),Vector3.zero,Quaternion.identity) as GameObject;
			DontDestroyOnLoad(GlobalVars.fondMusic);
		}
	
	}
	
	public Transform pleca;
	public virtual void Start () 
	{
		if(!GlobalVars.unlock)
		{
			AdMobAndroid.hideBanner(false);
			Vector3 pos = pleca.position;
			pos.y = -0.1f;
			pleca.position = pos;
		}
		
		// Any stored value other than 0 counts as true. A missing key reads as 0, so the default
		// is false.
		if(PlayerPrefs.GetInt("GameMode")==0) 
			GlobalVars.gameMode = false;
		else 
			GlobalVars.gameMode = true;
		
		// Only the vertical scale is multiplied by whFactor. For example, a y scale of 0.1 with
		// whFactor 1.5 becomes 0.15. Back, shop and flag are adjusted this way; mode is not.
		Vector3 scale = back.transform.localScale;
		scale.y = back.transform.localScale.y*GlobalVars.whFactor;
		back.transform.localScale = scale;
		Vector3 scale1 = shop.transform.localScale;
		scale1.y = shop.transform.localScale.y*GlobalVars.whFactor;
		shop.transform.localScale = scale1;
		Vector3 scale2 = flag.transform.localScale;
		scale2.y = flag.transform.localScale.y*GlobalVars.whFactor;
		flag.transform.localScale = scale2;
		// Jungull progress is kept under LastLevelPalma. On a first visit the stored 0 becomes 1,
		// so level1 is shown. The other key gets no such default.
		if(GlobalVars.planetName=="Jungull")
		{
			lastLevel = PlayerPrefs.GetInt("LastLevelPalma");
			if(lastLevel == 0)
				{
					PlayerPrefs.SetInt("LastLevelPalma",1);
					lastLevel = 1;
				}
		}
		else
		{
			lastLevel = PlayerPrefs.GetInt("LastLevelLava");
		}
		StartCoroutine(ActiveLevels());
		
		click = Resources.Load("Sounds/click") as AudioClip;
		knopka = Resources.Load("Sounds/knopka") as AudioClip;
		
		// Volume is 1 whenever isSound is not 1, and 0 when it is exactly 1.
		if(Mathf.Abs(GlobalVars.isSound-1)!=0)
			audio.volume = 1;
		else 
			if(Mathf.Abs(GlobalVars.isSound-1)==0)
				audio.volume = 0;
		
		// The Sili player gets the s textures and the PlaySili prefab; any other name gets the b
		// set and PlayBili. The play button is created inactive, and ShowPlay reveals it later.
		if(GlobalVars.playerName == "Sili")
				{
					back.texture = sback;
					shop.texture = sshop;
					play = Instantiate(Resources.Load("PlaySili"),new Vector3(1,0,-6),Quaternion.identity) as GameObject;
					play.transform.eulerAngles = new Vector3(90,180,0);
					play.SetActive(false);
					if(GlobalVars.gameMode)
						mode.texture = snormal;
					else
						mode.texture = seasy;
				}
			else
				{
					back.texture = bback;
					shop.texture = bshop;
					play = Instantiate(Resources.Load("PlayBili"),new Vector3(1,0,-6),Quaternion.identity) as GameObject;
					play.transform.eulerAngles = new Vector3(90,180,0);
					play.SetActive(false);
					if(GlobalVars.gameMode)
						mode.texture = bnormal;
					else
						mode.texture = beasy;
				}	
				
		// The flag starts at alpha 0.2. Update accepts a flag tap only at alpha 0.5 or more, so it
		// stays inert until the view leaves the last level.
		gflag = flag.texture;	
		Color color = flag.color;
		color.a = 0.2f; 
		flag.color = color;
	}
	
	
	
	// Update is called once per frame
	public virtual void Update () {
		// While a banner is loaded, all input is skipped, but LateUpdate still runs.
		if(BannerSysVars.loadedBanner) return;
		nubes.Rotate(Vector3.one*Time.deltaTime);
		if(Input.GetMouseButtonDown(0))
		{
			// The buttons are tested in order: back, shop, flag, mode. Only the first hit is
			// handled, but the marker raycast below still runs for the same click.
			if(back.HitTest(Input.mousePosition))
				{
					audio.PlayOneShot(click);
					Application.LoadLevel("Planets");
				}
				else
					if(shop.HitTest(Input.mousePosition))
						{
							audio.PlayOneShot(click);
							Application.LoadLevel("Shop");
						}
						else
							if(flag.HitTest(Input.mousePosition) && flag.color.a>=0.5f)
							{
								audio.PlayOneShot(knopka);
								
								// The flag tap reselects the last level, clears isMoving so
								// LateUpdate turns the globe back, then dims the flag and restores
								// its texture.
								currentLevel = currentLastLevel;
								isMoving = false;
								LatLon(currentLastLevel.transform.position);
								StartCoroutine(ShowPlay());
								Color color = flag.color;
								color.a = 0.2f; 
								flag.color = color;
								flag.texture = gflag;	
							}
							else
								if(mode.HitTest(Input.mousePosition))
										{
											audio.PlayOneShot(click);
											if(GlobalVars.gameMode)
											{
												// The mode is stored as 0 or 1 so that Start
												// restores it on the next visit.
												PlayerPrefs.SetInt("GameMode",0);
												GlobalVars.gameMode = false;
												if(GlobalVars.playerName == "Sili")
												mode.texture = seasy;
											else
												mode.texture = beasy;
											}
											else
												{
													PlayerPrefs.SetInt("GameMode",1);
													GlobalVars.gameMode = true;
													if(GlobalVars.playerName == "Sili")
														mode.texture = snormal;
													else
														mode.texture = bnormal;
												}
													
										}
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Only colliders on layer 20 are hit, within 50 units.
			layerMask = 1 << 20;
			if(Physics.Raycast(ray, out hit, 50f, layerMask)) 
			{
				if(hit.collider.tag=="Play")
				{
					audio.PlayOneShot(click);
					// The Loading scene reads the chosen level's name from
					// GlobalVars.loadingLevel. The return skips the rest of the frame.
					GlobalVars.loadingLevel = currentLevel.name;
					Application.LoadLevel("Loading");
					return;
				}
				
				// попали в уровень
				isKnopka=true;
				isMoving = false;
				// Tapping the marker that is already selected does nothing more. A new marker
				// becomes current and the globe retargets to it. The flag is enabled only when the
				// new marker is not the last level.
				if(currentLevel.name!=hit.transform.gameObject.name)
				{
					audio.PlayOneShot(knopka);
					currentLevel = hit.transform.gameObject;
					LatLon(hit.transform.position);
					StartCoroutine(ShowPlay());
					if(currentLevel.name!=currentLastLevel.name)
					{
						Color color = flag.color;
						color.a = 0.5f; 
						flag.color = color;
						if(GlobalVars.playerName=="Sili")
							flag.texture = sflag;
						else
							flag.texture = bflag;
					}
				}
			}
		}
		
		// Clearing isKnopka on release lets the next touch drag the globe.
		if(Input.GetMouseButtonUp(0)) isKnopka=false;
		
		if(isKnopka) return;
		
		// получение данных с планшета
		PlayerTouchControl();
	}
	
	public virtual void LateUpdate()
	{
		if(!isMoving) 
		{
			// With t = deltaTime*3, each frame covers a fraction of the remaining angle, about 5%
			// at 60 fps. LerpAngle takes the short way across the 360 wrap. The product applies
			// longitude about up first, then latitude about right.
			currentLat = Mathf.LerpAngle(currentLat, targetLat, Time.deltaTime*3);
        	currentLon = Mathf.LerpAngle(currentLon, targetLon, Time.deltaTime*3);
        	transform.localRotation = Quaternion.AngleAxis(-currentLat, Vector3.right)*Quaternion.AngleAxis(currentLon, Vector3.up);
			
			// стабилизация pivot
			pivot.rotation = Quaternion.Slerp(pivot.rotation,Quaternion.identity,Time.deltaTime*3);
		}
	}
	
	public virtual void PlayerTouchControl()
	{
		if(Input.touchCount>0)
    	{
        	Touch firstFinger = Input.GetTouch(0);
 			
			// Drags register only over colliders on layer 19.
			layerMask = 1 << 19;
			
        	if(Physics.Raycast(Camera.main.ScreenPointToRay(firstFinger.position), out hit,50f, layerMask)) // перетащил палец
        	{
				if(firstFinger.phase==TouchPhase.Began)
				{
					// When a drag starts, automatic turning stops, the play button hides, and the
					// flag is enabled so the player can return.
					isKnopka = false;
					isMoving =true;
					HidePlay();
					Color color = flag.color;
					color.a = 0.5f; 
					flag.color = color;
					if(GlobalVars.playerName=="Sili")
						flag.texture = sflag;
					else
						flag.texture = bflag;
				}
				
				// Rotation follows the finger delta in pixels, with axes swapped. A horizontal
				// delta of 10 turns the pivot by 10*deltaTime*20 degrees about y, and a vertical
				// delta turns it about negative x.
				pivot.transform.Rotate(new Vector3(-firstFinger.deltaPosition.y, firstFinger.deltaPosition.x, 0) * Time.deltaTime*20);
			}    
        }
	}
	
	public virtual void LatLon(Vector3 pos)
	{
		// The point is taken into globe space. Longitude is its angle from -forward in the XZ
		// plane, signed by x; latitude is the asin of its normalized height. For example, local
		// (1,0,0) gives 90 and 0, and (0,1,1) gives latitude 45.
		Vector3 newPos = transform.InverseTransformPoint(pos);
        Vector3 newPosF = newPos;
        newPosF.y = 0;
        float toX = Vector3.Angle(-Vector3.forward,newPosF);
        if(newPosF.x<0) toX = -toX;
 
        float toY = Mathf.Asin(newPos.normalized.y)*Mathf.Rad2Deg;
	
		targetLat = toY; targetLon = toX;
	}
	
	// Увеличение и уменьшение уровня
	public virtual IEnumerator ScaleAnim()
	{
		// The loop never ends. It reads currentLevel at each step, so the 0.4 s pulse moves to
		// whichever marker is selected.
		while(true)
		{
			iTween.ScaleTo(currentLevel,new Vector3(1.2f,1,1.2f),0.2f);
			yield return new WaitForSeconds(0.2f);
			iTween.ScaleTo(currentLevel,Vector3.one,0.2f);
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public virtual IEnumerator ShowPlay()
	{
		HidePlay();
		// After hiding the button, it waits one second, then grows it from zero over 0.3 s.
		yield return new WaitForSeconds(1);
		play.SetActive(true);
		play.transform.localScale = Vector3.zero;
		iTween.ScaleTo(play,new Vector3(0.18f,0.1f,0.16f),0.3f);
	}
	public virtual void HidePlay()
	{
		play.transform.localScale = Vector3.zero;
		play.SetActive(false);
	}
	
	public virtual void SetMoving()
	{
		isMoving = true;
	}
	
	public virtual IEnumerator ActiveLevels()
	{
		// Only values 1 to 7 start a reveal. Levels 4 and 7 also reveal bonus levels 8 and 9.
		int i = lastLevel;
		switch(i)
		{
			case 1: // 1-й хомяк
				StartCoroutine(SetLevel(level1,null));
				break;
			case 2:
				StartCoroutine(SetLevel(level2,klevel2));
				break;
			case 3:
				StartCoroutine(SetLevel(level3,klevel3));
				break;
			case 4:
				StartCoroutine(SetLevel(level4,klevel4));
				StartCoroutine(SetBonusLevel(level8,klevel8));
				break;
			case 5:
				StartCoroutine(SetLevel(level5,klevel5));
				break;
			case 6:
				StartCoroutine(SetLevel(level6,klevel6));
				break;
			case 7:
				StartCoroutine(SetLevel(level7,klevel7));
				StartCoroutine(SetBonusLevel(level9,klevel9));
				break;
		}
		i++;
		// Deactivates each level above lastLevel up to 7, one per frame. For example, with
		// lastLevel 3, levels 4 and 8, then 5, 6, then 7 and 9 are hidden. Level 1 is never hidden
		// here.
		while(i>lastLevel && i<8)
		{
			switch(i)
			{
				case 2:
					level2.SetActive(false);
					klevel2.SetActive(false);
					break;
				case 3:
					level3.SetActive(false);
					klevel3.SetActive(false);
					break;
				case 4:
					level4.SetActive(false);
					klevel4.SetActive(false);
					level8.SetActive(false);
					klevel8.SetActive(false);
					break;
				case 5:
					level5.SetActive(false);
					klevel5.SetActive(false);
					break;
				case 6:
					level6.SetActive(false);
					klevel6.SetActive(false);
					break;
				case 7:
					level7.SetActive(false);
					klevel7.SetActive(false);
					level9.SetActive(false);
					klevel9.SetActive(false);
					break;
			}
			i++;
			yield return null;
		}
	}
	
	public virtual IEnumerator SetLevel(GameObject level, GameObject klevel)
	{
		// Both the selection and the last level point here, and the globe is targeted before any
		// waiting.
		currentLevel = level;
		currentLastLevel = level;
		LatLon(level.transform.position);
		
		// level1 is passed a null path, so it skips the path animation and the marker stays
		// active.
		if(klevel){
		level.SetActive(false);
		// GetComponentsInChildren also returns klevel's own transform, so klevel is re-enabled
		// first. The pieces are hidden too, so the path then appears one child at a time, 0.2 s
		// apart.
		Transform[] ways = klevel.GetComponentsInChildren<Transform>();
		foreach(Transform way in ways) way.gameObject.SetActive(false);
		for(int i=0;i<ways.Length;i++)
		{
			ways[i].gameObject.SetActive(true);
			yield return new WaitForSeconds(0.2f);
		}
		level.SetActive(true);
		}
		
		// Pulsing and the play button start 0.2 s after the path, or at once for a level without a
		// path.
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(ScaleAnim());
		StartCoroutine(ShowPlay());
	}
	
	
	public virtual IEnumerator SetBonusLevel(GameObject level, GameObject klevel)
	{
		// This runs in the same frame as SetLevel, after SetLevel's first yield. So when the
		// PlayerPrefs key named after the bonus level is 0, the bonus marker replaces the regular
		// level as the selection and the globe target.
		level.SetActive(false);
		if(PlayerPrefs.GetInt(level.name)==0)
		{
			currentLevel = level;
			currentLastLevel = level;
			LatLon(level.transform.position);
		}
		// Unlike SetLevel, the path is always animated here, so klevel must be set.
		Transform[] ways = klevel.GetComponentsInChildren<Transform>();
		foreach(Transform way in ways) way.gameObject.SetActive(false);
		for(int i=0;i<ways.Length;i++)
		{
			ways[i].gameObject.SetActive(true);
			yield return new WaitForSeconds(0.2f);
		}
		level.SetActive(true);
	}
	
	public virtual void ActiveFlag()
	{
		// Alpha 0.5 is the threshold Update checks, so this makes the flag tappable.
		Color color = flag.color;
		color.a = 0.5f; 
		flag.color = color;
		if(GlobalVars.playerName=="Sili")
			flag.texture = sflag;
		else
			flag.texture = bflag;
	}
}
