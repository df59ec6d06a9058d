/*
 * Drives the camera for a side-scrolling level. Start spawns the player and sets up an optional
 * bonus timer, then LateUpdate eases the camera toward a target transform each frame with per-axis
 * SmoothDamp or Lerp. The string action, set through SetAction or at the end of WideScreen, picks
 * a scripted case in LateUpdate that aims at named scene points on a lastTime countdown before
 * returning to the player. When action is null or empty, normal following runs and is clamped by
 * checkPoints. WideScreen and UnWideScreen slide the up and down bars and toggle
 * GlobalVars.inAction, which also pauses the bonus countdown.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class Sidescroll : MonoBehaviour {
 /// <summary>
 /// Camera depth offset: every case aims z at target.z - cameraDistance, apart from the ±5 variants
 /// in Action2 and Action3.
 /// </summary>
 public float cameraDistance;
 public float damping;
 public float maxCameraSpeed;
 /// <summary>
 /// When false, Start sets maxSpeed to Mathf.Infinity, so maxCameraSpeed is ignored.
 /// </summary>
 public bool limitCameraSpeed = false;
 
 /// <summary>
 /// SmoothDamp state for each axis, passed by ref and shared by all branches, so switching target
 /// keeps the current momentum.
 /// </summary>
 private Vector3 velocity;
 private Transform t;

 /// <summary>
 /// What the camera eases toward: the player, a named camera point, a Qarer child or
 /// HolyFireCenter.
 /// </summary>
 private Transform target;
 private GameObject player;
 private Transform[] waypoints;
 /// <summary>
 /// Stops RestartPlayer from running twice, because LateUpdate starts it on every frame the player
 /// is inactive.
 /// </summary>
 private bool isRestart = false;
 
 /// <summary>
 /// Its _TintColor alpha is animated by Flash and reset to transparent in Start and RestartPlayer.
 /// </summary>
 public Material flash;
 
 public Transform up;
 public Transform down;
 /// <summary>
 /// Needs at least four entries: [0] caps x from above, [1] floors x, [2] caps z and [3] floors y
 /// during normal following.
 /// </summary>
 public float[] checkPoints;

 public bool yMotion = false;
 public float yHeight;

 /// <summary>
 /// Camera height captured in Start; the resting y that the camera lerps back to when yMotion is
 /// false.
 /// </summary>
 private float orgYpos;
 /// <summary>
 /// Chooses the LateUpdate case; null or empty means normal following.
 /// </summary>
 private string action;

 private float plecaYPos;
 [System.NonSerialized]
 public static float extraX;

 public bool isBonus = false;
 /// <summary>
 /// Seconds; BonusTimer lowers this by 30 for each stored count and never below 60.
 /// </summary>
 public float bonusTime = 120;
 private GameObject timer;
 /// <summary>
 /// Written by BonusTimer and shown by LastSeconds.
 /// </summary>
 private string timerText;
 
 /// <summary>
 /// GetComponentsInChildren also returns Qarer's own transform, which is why ShowObjective uses
 /// indices 1 to 5; it needs at least six entries.
 /// </summary>
 private Transform[] qarer;
 private GameObject flecha;
 private GameObject help;
 
 private Material[] mats;
 private int w;

 private float distance;
 private Transform flag;
 /// <summary>
 /// Countdown in seconds for scripted cases; each case sets its start value when camPoint is null.
 /// </summary>
 private float lastTime = 4;
 private float maxSpeed;
 /// <summary>
 /// Null means the current case has not initialised yet; WideScreen clears it so the next action
 /// looks up its point again.
 /// </summary>
 private Transform camPoint;
 
 public void Awake () {
  w = Screen.width;
  
  t = transform;
  // Inverts the music flag: isMusic 1 gives volume 0, and 0 gives 1.
  audio.volume = Mathf.Abs(GlobalVars.isMusic - 1);
  
  // Resets the level-wide global state so values from a previous level don't carry over.
  GlobalVars.pickedQar = String.Empty;
  GlobalVars.qarCount = 0;
  GlobalVars.banali1 = false;
  GlobalVars.finish = false;
  GlobalVars.isDoorOpen = false;
  GlobalVars.dragonsKilled = 0;
  GlobalVars.action1 = false;
 }
 
 public void Start () { 
  // Captured before any camera movement, so it is the scene's authored height.
  orgYpos = t.position.y;
  plecaYPos = up.transform.position.y;

  flash.SetColor("_TintColor", new Color(1, 1, 1, 0));

  //Player
  var bornPos = GameObject.Find("PlayerBornPos").transform;
  // Loads the prefab from Resources under Player/ plus the selected name; the spawn marker is
  // destroyed once used.
  player = Instantiate(Resources.Load("Player/" + GlobalVars.playerName), bornPos.position, bornPos.rotation) as GameObject;
  Destroy(bornPos.gameObject);
  
  if(GlobalVars.fondMusic)
   Destroy(GlobalVars.fondMusic);
  
  //Free Mem
  Resources.UnloadUnusedAssets();
  
  //Set Rate Screen
  var rateVal = PlayerPrefs.GetInt("RateIt");
  // Counts level starts only while the stored value is non-negative; a missing key reads as 0, so
  // the first run stores 1.
  if(rateVal >= 0) {
   rateVal++;
   PlayerPrefs.SetInt("RateIt", rateVal);
  }
  
  //Bonus Nivel
  if(isBonus) {
   // Placed in viewport coordinates and kept hidden until UnWideScreen activates it, so the
   // countdown doesn't advance before then.
   timer = (GameObject)Instantiate(Resources.Load("Timer"), new Vector3(0.44f, 0.97f, 0), Quaternion.identity);
   timer.SetActive(false);
   // Integer division runs first: width 1024 gives 2*22 = 44, and any width below 480 gives 0.
   timer.guiText.fontSize = w/480 * 22;
   StartCoroutine("BonusTimer");
   StartCoroutine("LastSeconds");
  }
 
  target = player.transform;
  maxSpeed = limitCameraSpeed ? maxCameraSpeed : Mathf.Infinity;
  
  // Slides the bars in and sets inAction on level start; the empty argument leaves action empty
  // afterwards.
  StartCoroutine(WideScreen(String.Empty));
 }
 
 public void LateUpdate () {

  // Nothing moves until the player is spawned and set up.
  if (PlayerMovementMotor.setupPlayer || this.player == null)
   return;
  
  // Each frame that the player is inactive starts a restart; the isRestart guard makes the repeats
  // exit at once.
  if(!player.activeSelf)
   StartCoroutine(RestartPlayer());
  
  switch(action) {
   case "Action1":
    
    // Runs once per sequence: the camera aims at CamPoint1 while lastTime drops from 4 to 1, then
    // at the player.
    if(this.camPoint == null) {
     camPoint = GameObject.Find("CamPoint1").transform;
     target = this.camPoint;
     lastTime = 4;
    }
    
    if(lastTime < 1.0f)
     target = player.transform;
    
    // This case never clears action, so the camera stays in it, following the player with lastTime
    // going negative, until action changes elsewhere, for example in UnWideScreen.
    var posNoZ = transform.position;
    posNoZ.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ;
    
    // Update vertically
    if(yMotion) {
     posNoZ = t.position;
     posNoZ.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
     t.position = posNoZ;
    } 
    else {
     posNoZ = t.position;
     // Exponential return to orgYpos: at 60 fps each frame closes about 8% of the remaining gap.
     posNoZ.y = Mathf.Lerp(t.position.y, orgYpos, Time.deltaTime*5);
     t.position = posNoZ;
    }
    
    // Update depth
    posNoZ = t.position;
    // Depth uses twice the damping, so zoom changes lag behind sideways motion.
    posNoZ.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
    t.position = posNoZ;  
 
    lastTime -= Time.deltaTime;  
    break;
    
   case "ExtraQar":
    
    if(this.camPoint == null) {
     camPoint = GameObject.Find("CamPoint2").transform;
     target = this.camPoint;
     lastTime = 4;
    }
    
    if(lastTime < 1.0f)
     target = player.transform;

    var posNoZ3 = transform.position;
    posNoZ3.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ3;
    
    // Update vertically
    posNoZ3 = t.position;
    // Unlike Action1, height always returns to orgYpos whatever yMotion is set to.
    posNoZ3.y = Mathf.Lerp(t.position.y, orgYpos, Time.deltaTime*5);
    t.position = posNoZ3;
    
    // Update depth
    posNoZ3 = t.position;
    posNoZ3.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
    t.position = posNoZ3;  
 
    lastTime -= Time.deltaTime;  
    break;
   
   // Keeps the current target, raises the camera toward a fixed y of 8 and pulls it 5 units
   // further back.
   case "Action2":
    var posNoZ12 = t.position;
    posNoZ12.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    t.position = posNoZ12;
    posNoZ12 = t.position;
    posNoZ12.y = Mathf.Lerp(t.position.y, 8, Time.deltaTime*5);
    t.position = posNoZ12;
    posNoZ12 = t.position;
    posNoZ12.z = Mathf.Lerp(t.position.z, target.position.z-cameraDistance - 5, Time.deltaTime*5);
    t.position = posNoZ12;

    lastTime -= Time.deltaTime;  
    break;
    
   case "Action3":
    var posNoZ13 = t.position;
    // Only depth changes here, moving 5 units closer than usual while x and y stay put.
    posNoZ13.z = Mathf.Lerp(t.position.z, target.position.z-cameraDistance + 5, Time.deltaTime*5);
    t.position = posNoZ13;
    break;
    
   case "Action4":
    // Target is not set at first, so for the first 3 seconds (lastTime 9 to 6) the camera keeps
    // its previous target, then it aims at CamPoint3 until 2, then at the player.
    if(this.camPoint == null) {
     camPoint = GameObject.Find("CamPoint3").transform;
     lastTime = 9;
    }
    
    if(lastTime < 6 && lastTime >= 2)
     target = this.camPoint;
    
    if(lastTime < 2)
     target = player.transform;
       
    posNoZ3 = transform.position;
    posNoZ3.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ3;

    // Update vertically
    if(yMotion) {
     posNoZ3 = t.position;
     posNoZ3.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
     t.position = posNoZ3;
    } 
    else {
     posNoZ3 = t.position;
     posNoZ3.y = Mathf.Lerp(t.position.y, orgYpos, Time.deltaTime*5);
     t.position = posNoZ3;
    }

    // Update depth
    posNoZ3 = t.position;
    posNoZ3.z = Mathf.Lerp(t.position.z, target.position.z-cameraDistance, Time.deltaTime*5);
    t.position = posNoZ3;
    
    lastTime -= Time.deltaTime;  
    break;

   case "Teleport":
    // The camera travels toward the Teleport point for 1 second; then the player is moved there, a
    // one-second effect spawns, and action is cleared.
    if(this.camPoint == null) {
     camPoint = GameObject.Find("Teleport").transform;
     target = this.camPoint;
     lastTime = 1;
    }
    
    if(lastTime <= 0) {
     player.transform.position = target.position;
     Destroy(Instantiate(Resources.Load("HelixHealing"), target.position, Quaternion.identity) as GameObject, 1);
     target = player.transform;
     // With action now empty, the check after the switch lets normal following run in this same
     // frame.
     action = String.Empty;
    }
    else {
     var posNoZ2 = transform.position;
     posNoZ2.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
     transform.position = posNoZ2;

     // Update vertically     
     posNoZ2 = t.position;
     posNoZ2.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
     t.position = posNoZ2;
      
     // Update depth     
     posNoZ2 = t.position;
     posNoZ2.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
     t.position = posNoZ2;
     
     lastTime -= Time.deltaTime;  
    }
    break;

   // Same one-second sequence as Teleport, aimed at the Teleport2 point.
   case "Teleport2":
    if(this.camPoint == null) {
     camPoint = GameObject.Find("Teleport2").transform;
     target = this.camPoint;
     lastTime = 1;
    }
    
    if(lastTime <= 0) {
     player.transform.position = target.position;
     Destroy(Instantiate(Resources.Load("HelixHealing"), target.position, Quaternion.identity) as GameObject, 1);
     target = player.transform;
     action = String.Empty;
    }
    else {
     var posNoZ4 = transform.position;
     posNoZ4.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
     transform.position = posNoZ4;

     // Update vertically     
     posNoZ4 = t.position;
     posNoZ4.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
     t.position = posNoZ4;
      
     // Update depth     
     posNoZ4 = t.position;
     posNoZ4.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
     t.position = posNoZ4;
     
     lastTime -= Time.deltaTime;  
    }
    break;
    
   case "Action5":
    // Six-second sequence: 4 seconds on CamPoint1, then 2 on the player, with full vertical
    // tracking whatever yMotion is set to.
    if(this.camPoint == null) {
     camPoint = GameObject.Find("CamPoint1").transform;
     target = this.camPoint;
     lastTime = 6;
    }
    
    if(lastTime < 2)
     target = player.transform;

    var posNoZ5 = transform.position;
    posNoZ5.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ5;
    
    // Update vertically
    posNoZ5 = t.position;
    posNoZ5.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
    t.position = posNoZ5;
      
    // Update depth
    posNoZ5 = t.position;
    posNoZ5.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
    t.position = posNoZ5;  
     
    lastTime -= Time.deltaTime;  
    break;
    
   case "Action5a":
    // Same as Action5 but aimed at CamPoint1a.
    if(this.camPoint == null) {
     camPoint = GameObject.Find("CamPoint1a").transform;
     target = this.camPoint;
     lastTime = 6;
    }
    
    if(lastTime < 2)
     target = player.transform;

    var posNoZ6 = transform.position;
    posNoZ6.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ6;
    
    // Update vertically
    posNoZ6 = t.position;
    posNoZ6.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
    t.position = posNoZ6;
      
    // Update depth
    posNoZ6 = t.position;
    posNoZ6.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
    t.position = posNoZ6;  
     
    lastTime -= Time.deltaTime;  
    break;
   
   case "Zamok":
    // Four-second sequence: 2 seconds on ZamokPoint, then on the player; vertical behaviour
    // follows yMotion.
    if(this.camPoint == null) {
     camPoint = GameObject.Find("ZamokPoint").transform;
     target = this.camPoint;
     lastTime = 4;
    }
    
    if(lastTime < 2)
     target = player.transform;

    var posNoZ7 = transform.position;
    posNoZ7.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ7;
     
    // Update vertically
    if(yMotion) {
     posNoZ7 = t.position;
     posNoZ7.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
     t.position = posNoZ7;
    } 
    else {
     posNoZ7 = t.position;
     posNoZ7.y = Mathf.Lerp(t.position.y, orgYpos, Time.deltaTime*5);
     t.position = posNoZ7;
    }

    // Update depth
    posNoZ7 = t.position;
    posNoZ7.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
    t.position = posNoZ7;  
     
    lastTime -= Time.deltaTime;  
    break;

   case "PalmaMost":
    // Same timing as Zamok, aimed at ComodinPoint.
    if(this.camPoint == null) {
     camPoint = GameObject.Find("ComodinPoint").transform;
     target = this.camPoint;
     lastTime = 4;
    }
    
    if(lastTime < 2)
     target = player.transform;

    var posNoZ8 = transform.position;
    posNoZ8.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ8;
     
    // Update vertically
    if(yMotion) {
     posNoZ8 = t.position;
     posNoZ8.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
     t.position = posNoZ8;
    } 
    else {
     posNoZ8 = t.position;
     posNoZ8.y = Mathf.Lerp(t.position.y, orgYpos, Time.deltaTime*5);
     t.position = posNoZ8;
    }

    // Update depth
    posNoZ8 = t.position;
    posNoZ8.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
    t.position = posNoZ8;  
     
    lastTime -= Time.deltaTime;  
    break;
    
   case "PalmaMost2":
    // Same timing again, aimed at ComodinPoint2.
    if(this.camPoint == null) {
     camPoint = GameObject.Find("ComodinPoint2").transform;
     target = this.camPoint;
     lastTime = 4;
    }
    
    if(lastTime < 2)
     target = player.transform;

    var posNoZ9 = transform.position;
    posNoZ9.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ9;
     
    // Update vertically
    if(yMotion) {
     posNoZ9 = t.position;
     posNoZ9.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
     t.position = posNoZ9;
    } 
    else {
     posNoZ9 = t.position;
     posNoZ9.y = Mathf.Lerp(t.position.y, orgYpos, Time.deltaTime*5);
     t.position = posNoZ9;
    }

    // Update depth
    posNoZ9 = t.position;
    posNoZ9.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
    t.position = posNoZ9;  
     
    lastTime -= Time.deltaTime;  
    break;

   case "ShowObjective":
    // First frame only: collects the Qarer children, spawns help text in the language chosen by
    // GlobalVars.lang, and starts a 16-second tour at qarer[1].
    if(qarer == null) {
		qarer = GameObject.Find("Qarer").GetComponentsInChildren<Transform>();
		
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
		
		help.SendMessage("ShowText", 0);
		
		target = qarer[1];
		lastTime = 16;
	}

	// Tour timeline: 16–14 qarer[1], 14–12 [5], 12–10 [2], 10–8 [3], 8–6 [4]; the strict bounds
	// mean the previous target holds at the exact boundaries.
	if(lastTime < 14 && lastTime > 12)
	 target = qarer[5];
	
	if(lastTime < 12 && lastTime > 10)
	 target = qarer[2];
	
	if(lastTime < 10 && lastTime > 8)
	 target = qarer[3];
	
	if(lastTime < 8 && lastTime > 6)
	 target = qarer[4];
	
	// The name check means HolyFireCenter is looked up and the second help text is shown only
	// once, not every frame.
	if(lastTime < 6 && lastTime > 2 && target.name != "HolyFireCenter") {
	 target = GameObject.Find("HolyFireCenter").transform;
	 help.SendMessage("ShowText", 1);
	 }

	// In the last 2 seconds the camera returns to the player and the help text is removed.
	if(lastTime < 2) {
	 target = player.transform;
	 Destroy(help);
	 }

    var posNoZ10 = transform.position;
    posNoZ10.x = Mathf.SmoothDamp (t.position.x, target.position.x, ref velocity.x, damping, maxSpeed);
    transform.position = posNoZ10;
     
    // Update vertically
    posNoZ10 = t.position;
    posNoZ10.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
    t.position = posNoZ10;
      
    // Update depth
    posNoZ10 = t.position;
    posNoZ10.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
    t.position = posNoZ10;  

    lastTime -= Time.deltaTime;  
    break;
  }
  
  // Any scripted case suppresses normal following; only an empty or null action reaches the
  // clamped follow below.
  if(action != null && action != String.Empty)
   return;
    
  // Update Horizontally  
  var posNoZ11 = transform.position;
  posNoZ11.x = Mathf.SmoothDamp (t.position.x, target.position.x+extraX, ref velocity.x, damping, maxSpeed);
  transform.position = posNoZ11;
  posNoZ11 = t.position;
  // The x clamp runs as Min then Max, so if the bounds cross, checkPoints[1] wins; with x 50, [0]
  // 40 and [1] -10 the result is 40.
  posNoZ11.x = Mathf.Min(t.position.x, checkPoints[0]);
  t.position = posNoZ11;
  posNoZ11 = t.position;
  posNoZ11.x = Mathf.Max(t.position.x, checkPoints[1]);
  t.position = posNoZ11;  
  
  
  // Update vertically
  if(yMotion) {
   // Height is frozen while the player jumps, so the camera doesn't bob with each jump.
   if (!PlayerMovementMotor.jumping) {
    posNoZ11 = t.position;
    posNoZ11.y = Mathf.SmoothDamp (t.position.y, target.position.y+yHeight, ref velocity.y, damping, maxSpeed);
    t.position = posNoZ11;
   }
  } 
  else {
   posNoZ11 = t.position;
   posNoZ11.y = Mathf.Lerp(t.position.y, orgYpos, Time.deltaTime*5);
   t.position = posNoZ11;
  }
  
  posNoZ11 = t.position;
  // Applied after either vertical mode, so the camera never drops below checkPoints[3].
  posNoZ11.y = Mathf.Max(t.position.y, checkPoints[3]);
  t.position = posNoZ11;
  
  // Update depth
  posNoZ11 = t.position;
  posNoZ11.z = Mathf.SmoothDamp (t.position.z, target.position.z-cameraDistance, ref velocity.z, damping*2, maxSpeed);
  t.position = posNoZ11;  
  posNoZ11 = t.position;
  // Depth cap: z can't exceed checkPoints[2].
  posNoZ11.z = Mathf.Min(t.position.z, checkPoints[2]);
  t.position = posNoZ11;
 }
 
 /// <summary>
 /// Moves the player to GlobalVars.checkPoint, waits one second, then reactivates it and sends
 /// Reborn; clearing enemiesInArea and the flash happens first.
 /// </summary>
 public IEnumerator RestartPlayer () {
  if(isRestart)
   yield break;

  GlobalVars.enemiesInArea = 0;
  flash.SetColor("_TintColor", new Color(1, 1, 1, 0));
  isRestart = true;

  Destroy(Instantiate(Resources.Load("HelixHealing"), GlobalVars.checkPoint, Quaternion.identity) as GameObject, 2);
  player.transform.position = GlobalVars.checkPoint;
 
  // The player stays inactive during the wait, so LateUpdate keeps calling this coroutine, and
  // isRestart makes those calls return at once.
  yield return new WaitForSeconds(1);

  player.SetActive(true);
  // Points the camera back at the player in case a scripted case had switched the target.
  target = player.transform;
  player.SendMessage("Reborn");
  
  isRestart = false;
 }
 
 public void SetAction (string a) {
  action = a;
 }
 
 /// <summary>
 /// Clears camPoint so the next scripted case reinitialises, then slides the bars for 0.6 s; action
 /// is set only after the slide, so a sequence starts once the bars are in.
 /// </summary>
 public IEnumerator WideScreen (string a) {
  camPoint = null;
  GlobalVars.inAction = true;
  
  // This local t is a timer that hides the cached transform field of the same name inside this
  // method.
  var t = 0.6f;
  while(t>0) {
    // Update vertically
    var newPosUp = up.transform.position;
    // Over 0.6 s the up bar drops about 0.24 units and the down bar rises about 0.3; UnWideScreen
    // applies the same rates in reverse.
    newPosUp.y = up.transform.position.y - Time.deltaTime*0.4f;
    up.transform.position = newPosUp;
    
    var newPosDown = down.transform.position;
    newPosDown.y = down.transform.position.y + Time.deltaTime*0.5f;
    down.transform.position = newPosDown;

    t -= Time.deltaTime;
    yield return null;
  }

  action = a;
 }
 
 /// <summary>
 /// Reverses WideScreen, then ends the cutscene by clearing inAction and action and revealing the
 /// bonus timer, if there is one.
 /// </summary>
 public IEnumerator UnWideScreen () {
  var t = 0.6f;
  while(t>0) {
    // Update vertically
    var newPosUp = up.transform.position;
    newPosUp.y = up.transform.position.y + Time.deltaTime*0.4f;
    up.transform.position = newPosUp;
    
    var newPosDown = down.transform.position;
    newPosDown.y = down.transform.position.y - Time.deltaTime*0.5f;
    down.transform.position = newPosDown;

    t -= Time.deltaTime;
    yield return null;
  }

  GlobalVars.inAction = false;
  action = String.Empty;
  
  if(timer)
   timer.SetActive(true);
 }
 
 /// <summary>
 /// Fades the tint alpha down at one unit per second, so a colour with alpha 1 lasts about a
 /// second, then forces full transparency.
 /// </summary>
 public IEnumerator Flash (Color c) {
  flash.SetColor("_TintColor", c);
  while (c.a >= 0){
   flash.SetColor("_TintColor", new Color(c.r, c.g, c.b, c.a));
   c.a -= Time.deltaTime;
   yield return null;
  }
  flash.SetColor("_TintColor", new Color(1, 1, 1, 0));
 }
 
 /// <summary>
 /// Counts down only while the timer is visible and no cutscene is running; at zero it hides the
 /// timer and sends FinishBonus to the player.
 /// </summary>
 public IEnumerator BonusTimer () {
  int minutes = 0;
  int seconds = 0;
  int fraction = 0;
  
  // The count stored under the level name shortens the time: count 2 gives 120 - 60 = 60, and
  // count 3 gives 30, which is raised to 60.
  var count = PlayerPrefs.GetInt(Application.loadedLevelName);
  bonusTime = bonusTime - count * 30;
  bonusTime = Mathf.Max(60, bonusTime);
  
  while(bonusTime > 0){
   if(timer.activeSelf) {
    if(!GlobalVars.inAction)
     bonusTime -= Time.deltaTime;
     
    bonusTime = Mathf.Max(bonusTime, 0);
    minutes = (int)(bonusTime / 60);
    seconds = (int)(bonusTime % 60);
    // Formats minutes, seconds and milliseconds: 75.25 becomes 01:15:250.
    fraction = (int)((bonusTime * 1000) % 1000);
    timerText = String.Format ("{0:00}:{1:00}:{2:000}", minutes, seconds, fraction);
   }
   yield return null;
  }
  
  timer.SetActive(false);
  player.SendMessage("FinishBonus");
 }
 
 /// <summary>
 /// Above 10 seconds the text is refreshed every frame; at 10 or below it blinks, toggling between
 /// empty and the current time every half second.
 /// </summary>
 public IEnumerator LastSeconds () {
  while(true) {
   if(bonusTime <= 10) {
    if(timer.guiText.text == String.Empty)
     timer.guiText.text = timerText;
    else
     timer.guiText.text = String.Empty;
     
    yield return new WaitForSeconds(0.5f);
   }
   else {
    timer.guiText.text = timerText;
    yield return null;
   }
  }
 }
}
