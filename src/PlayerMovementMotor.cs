/*
 * Drives a player character on a CharacterController. It reads keyboard, mouse or touch input and
 * turns it into camera-relative movement with gravity, jumps and double jumps. It also plays the
 * hit, power-hit, hurt and death animations. Start builds the weapons, HUD and animation states
 * and launches the Setup coroutine, which walks the character to its start marker; until Setup
 * clears setupPlayer, Update only keeps the control pad hidden. Each controllable frame reads
 * input into position, smooths it into moveDirection and moveSpeed, moves the controller and picks
 * the locomotion clip, while attack coroutines share currentAnimState and the jump flags with
 * Update. Repeating invokes refresh the gold text, nearby actions and checkpoints, and level
 * progress, coins and bonus counts are saved to PlayerPrefs.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Fields marked public static hold one value shared by every instance and are readable through the
/// class name; this class updates them in Update and in the attack coroutines.
/// </summary>
[System.Serializable]
public class PlayerMovementMotor : MonoBehaviour {
	/* The walk speed in idle mode. */
	public float speedInIdle=5;
	/* The walk speed in jump mode. */
	public float speedInJump=3;
	/* The walk speed in double jump mode. */
	public float speedInDJump=2;
	/* The hit to land speed. */
	public float hitLandSpeed=1;
	/* The jump speed. */
	public float jumpSpeed=8;
	/* The hit speed. */
	public float hitSpeed=1;
	/* The gravity. */
	public float gravity=20;
	/* The smoothing speed. */
	public float smoothSpeed=10;
	/* The direction smooth speed. */
	public float smoothDirection=10;
	/* If is able to jump */
	public bool canJump=true;
	/* The hammer transform. */
	public Transform _hammer;
	/* The shield transform. */
	public Transform _shield;
	/* The player material. */
	public Material playerMaterial;
	/* The land bounce time. */
	public float landBounceTime=0.6f;
	/* The speed. */
	private float speed=0;
	/* The move direction. */
	private Vector3 moveDirection=Vector3.zero;
	/* The vertical speed. */
	private float verticalSpeed=0;
	/* The move speed. */
	private float moveSpeed=0;
	/* The movement direction. */
	private Vector3 movement;
	/* If its grounded. */
	private bool grounded=false;
	/* If its jumping. */
	public static bool jumping=false;
	/* If its double jumping. */
	private bool djumping=false;
	/* The target angle. */
	private float targetAngle=0;
	/* If its shaking. */
	private bool isShake=false;
	/* The hammer GameObject. */
	private GameObject hammer;
	/* The shield GameObject. */
	private GameObject shield;
	/* The last jump animation state. */
	private AnimationState lastJump;
	/* The hit animation state. */
	private AnimationState hit;
	/* The last hit 1 time. */
	private float lastHit1;
	/* The last hit 2 time. */
	private float lastHit2;
	/* The last hit animation time. */
	public static float lastHit=0;
	/* If its in movement state. */
	public static bool inMovement=false;
	/* The last hit animation play time. */
	public static float lastHitAnimPlay=0;
	/* The current animation state if its active. */
	public static AnimationState currentAnimState;
	/* The attached CharacterController. */
	private CharacterController controller;
	/* The control flags. */
	private CollisionFlags flags;
	/* The current Vector2 position. */
	private Vector2 position;
	/* If the game is played in a mobile device. */
	public bool isMobile=false;
	/* The Joystick GameObject. */
	private Joystick joystick;
	/* The hit button GameObject. */
	private GUITexture hitButton;
	/* The jump button GameObject. */
	private GUITexture jumpButton;
	/* The use button GameObject. */
	private GUITexture useButton;
	/* The super button GameObject. */
	private GUITexture superButton;
	/* The pausa button GameObject. */
	private GUITexture pausa;
	/* The qar icon GameObject. */
	private GUITexture qarIcon;
	/* The baniali icon GameObject. */
	private GUITexture banaliIcon;
	/* The action GameObjects. */
	private GameObject[] actions;
	/* The player init pos. */
	private Transform playerInitPos;
	/* The camera GameObject. */
	private GameObject _camera;
	/* If its the setup state. */
	public static bool setupPlayer=false;
	/* The picked qar name. */
	private String pickedQar;
	/* If its died. */
	private bool isDied=false;
	/* The gold text GameObject. */
	private GUIText goldText;
	/* The action manager GameObject. */
	private GameObject actionManager;
	/* The transform of this GameObject. */
	public static Transform _transform;
	/* The last grounded Y Position. */
	public static float lastGroundedYPos=0;
	/* The fireBalls GameObject. */
	private GameObject fireBalls;
	/* The fireBalls2 GameObject. */
	private GameObject fireBalls2;
	/* The last ground dust time. */
	private float lastPoshi;
	/* The HitMonster attached script. */
	private HitMonster hitMonster;
	/* The initial hammer damge. */
	private float initDamage=0;
	/* If its inside an action area. */
	private GameObject actionObject;
	/* The current level name. */
	private String levelName;
	/* The HelpManager GameObject. */
	private GameObject helpManager;
	/* The bonus status for unexisting levels. */
	private int bonusStatus=0;
	/* If the super hit is enabled. */
	public static bool superHit=false;
	/* The Control Pad Parent GameObject. */
	private GameObject controlPad;
	/* The backpack GameObject. */
	private GameObject plecaDerecha;
	/* The Pausa GameObject. */
	private GameObject pausaObj;
	/// <summary>
	/// Seconds spent airborne since the last grounded frame; FreeFall adds deltaTime on each
	/// airborne frame and clears it on landing.
	/// </summary>
	private float lastLand=0;
	/// <summary>
	/// Set by FreeFall after a long enough fall; Update spawns the landing dust and sound once and
	/// clears it. Starting as true makes that effect play on the first controllable frame.
	/// </summary>
	private bool isLand=true;
	/* The animation state. */
	private AnimationState animState;
	/* The current hit animation name. */
	private String animName;
	/* If a power hit is running. */
	private bool powerHit;
	/* If a super power hit is running. */
	private bool superPowerHit;
	/* The last trigger time. */
	private float lastTriggerTime;

    /// <summary>
    /// Caches the transform in the static _transform and the main camera before any Start runs, so
    /// Start, Setup and the coroutines can use them; useGUILayout false skips the OnGUI layout pass
    /// for this behaviour.
    /// </summary>
    public void Awake ()
	{
		useGUILayout = false;
		_transform=transform;
		_camera=Camera.main.gameObject;

	}
	/// <summary>
	/// Builds everything the other methods rely on. The order matters: the hammer must exist before
	/// IgnoreCollision and the HitMonster lookup, and the HUD objects must be found before the
	/// control pad is deactivated.
	/// </summary>
	public void Start ()
	{
		speed=speedInIdle;
		moveDirection = _transform.TransformDirection(Vector3.forward);	
		// Holds Update in its inert branch until Setup finishes the walk-in.
		setupPlayer=true;
		
		playerInitPos=GameObject.Find("PlayerInitPos").transform;
		
		// Weapon prefabs are loaded from a path built from the player and equipment names. The new
		// instance takes the placeholder's pose and parent, then the placeholder is destroyed, so
		// _hammer and _shield must not be used after this.
		hammer = Instantiate(Resources.Load("Weapons/" + GlobalVars.playerName + "/Hammer" + GlobalVars.hammerName), _hammer.position, _hammer.rotation) as GameObject;
		hammer.transform.parent=_hammer.parent;
		Destroy(_hammer.gameObject);
		
		shield = Instantiate(Resources.Load("Weapons/" + GlobalVars.playerName + "/Shield" + GlobalVars.shieldName), _shield.position, _shield.rotation) as GameObject;
		shield.transform.parent=_shield.parent;
		Destroy(_shield.gameObject);
		
		float width=Screen.width;
        float height=Screen.height;
		// Aspect ratio times ten, rounded, picks the HUD prefab: 800x480 gives 16.67, rounded to
		// 17; 1280x800 gives 16; 1024x768 gives 13.3, rounded to 13. 1920x1080 gives 17.8, rounded
		// to 18, and falls to the default HUD.
		int gameWR=Mathf.RoundToInt(width/height*10);
		Debug.Log("WH: " + gameWR);
		if ( gameWR == 17 )
			if ( GlobalVars.playerName=="Sili")
				controlPad=(GameObject)Instantiate(Resources.Load("HUDSili5"),Vector3.zero, Quaternion.identity);
			else
				controlPad=(GameObject)Instantiate(Resources.Load("HUDBili5"),Vector3.zero, Quaternion.identity);
		else if ( gameWR == 16 )
			if ( GlobalVars.playerName=="Sili")
				controlPad=(GameObject)Instantiate(Resources.Load("HUDSili16"),Vector3.zero, Quaternion.identity);
			else
				controlPad=(GameObject)Instantiate(Resources.Load("HUDBili16"),Vector3.zero, Quaternion.identity);
		else if ( gameWR == 13 )
			if ( GlobalVars.playerName=="Sili")
				controlPad=(GameObject)Instantiate(Resources.Load("HUDSiliP"),Vector3.zero, Quaternion.identity);
			else
				controlPad=(GameObject)Instantiate(Resources.Load("HUDBiliP"),Vector3.zero, Quaternion.identity);
		else
			if ( GlobalVars.playerName=="Sili")
				controlPad=(GameObject)Instantiate(Resources.Load("HUDSili"),Vector3.zero, Quaternion.identity);
			else
				controlPad=(GameObject)Instantiate(Resources.Load("HUDBili"),Vector3.zero, Quaternion.identity);
		
		// GameObject.Find returns only active objects, so these lookups must run before the
		// control pad is deactivated below; they expect the HUD prefab to contain objects with
		// these exact names.
		hitButton=GameObject.Find("hit").GetComponent< GUITexture >();
		jumpButton=GameObject.Find("jump").GetComponent< GUITexture >();
		useButton=GameObject.Find("use").GetComponent< GUITexture >();
		superButton=GameObject.Find("super").GetComponent< GUITexture >();
		goldText=GameObject.Find("goldText").GetComponent< GUIText >();
		// Font size scales linearly from 11 at a 480-pixel-wide screen, so 960 pixels gives 22.
		goldText.fontSize=(int)((width/480)*11);
		
		// Refreshes the coin counter every half second from the start, instead of every frame.
		InvokeRepeating("ShowGold",0,0.5f);
		
		if ( GlobalVars.unlock == false )
			AdMobAndroid.hideBanner(true);
		
		qarIcon=GameObject.Find("qarIcon").GetComponent< GUITexture >();
		banaliIcon=GameObject.Find("banaliIcon").GetComponent< GUITexture >();
		pausa=GameObject.Find("Pausa").GetComponent< GUITexture >();

		// The pad stays hidden until Update's first controllable frame shows it.
		if ( controlPad != null )
			controlPad.SetActive(false);
		
		// In-memory coins are reloaded from the saved total on each scene start; WalkAway and
		// FinishBonus write them back.
		GlobalVars.coins=PlayerPrefs.GetInt("Money");
		
		superHit=false;
		
		// Every animation state is put on layer 1 and disabled, so it plays only through CrossFade
		// calls. Once-mode clips stop at their end and run loops. Die clamps on its last frame so
		// Died can wait on normalizedTime.
		AnimationState idleState=animation["idle"];
		idleState.layer=1;
		idleState.enabled=false;
		idleState.wrapMode=WrapMode.Once;
		
		AnimationState jumpState=animation["jump"];
		jumpState.layer=1;
		jumpState.enabled=false;
		jumpState.wrapMode=WrapMode.Once;
		
		AnimationState doubleJumpState=animation["double"];
		doubleJumpState.layer=1;
		doubleJumpState.enabled=false;
		doubleJumpState.wrapMode=WrapMode.Once;
		doubleJumpState.speed=2;
		
		AnimationState runState=animation["run"];
		runState.layer=1;
		runState.enabled=false;
		runState.weight=1.0f;
		runState.wrapMode=WrapMode.Loop;
		runState.speed=1.5f;
		
		// hit is reused for all three attack states and ends up pointing at hit3; later code reads
		// the playing state through currentAnimState instead.
		hit=animation["hit1"];
		hit.layer=1;
		hit.enabled=false;
		hit.weight=1.0f;
		hit.wrapMode=WrapMode.Once;
		
		hit=animation["hit2"];
		hit.layer=1;
		hit.enabled=false;
		hit.weight=1.0f;
		hit.wrapMode=WrapMode.Once;
		
		hit=animation["hit3"];
		hit.layer=1;
		hit.enabled=false;
		hit.weight=1.0f;
		hit.wrapMode=WrapMode.Once;
		
		AnimationState hittedState=animation["hitted"];
		hittedState.layer=1;
		hittedState.enabled=false;
		hittedState.wrapMode=WrapMode.Once;
		hittedState.speed=0.5f;
		
		AnimationState dieState=animation["die"];
		dieState.layer=1;
		dieState.enabled=false;
		dieState.wrapMode=WrapMode.ClampForever;
		dieState.speed=1;
		
		AnimationState powerhitState=animation["powerhit"];
		powerhitState.layer=1;
		powerhitState.enabled=false;
		powerhitState.wrapMode=WrapMode.Once;
		powerhitState.speed=1;
		
		levelName=Application.loadedLevelName;
		
		// Keeps the hammer's collider from colliding with the player's own collider.
		Physics.IgnoreCollision(hammer.collider,collider);
		
		playerMaterial.SetColor("_Color", Color.white);
		
		controller=(CharacterController)GetComponent(typeof(CharacterController));
		
		lastHitAnimPlay=Time.time;
		
		if ( GlobalVars.playerName=="Sili" )
			playerMaterial.SetColor("_RimColor", Color.red );
		else
			playerMaterial.SetColor("_RimColor", Color.blue );
		
		actionManager=GameObject.Find("ActionManager");
		
		fireBalls=GameObject.Find("FireBalls");
		fireBalls2=GameObject.Find("FireBalls2");
		
		// Starts at spawn height; Update refreshes it on every grounded frame.
		lastGroundedYPos=transform.position.y;
		
		// initDamage records the hammer's starting damage from its HitMonster component, which is
		// why the hammer must be instantiated first.
		hitMonster=(HitMonster)hammer.GetComponent(typeof(HitMonster));
		initDamage=hitMonster.damage;
		
		// Only when Level11 is loading: set the saved flag for the current player and create a
		// help manager for the current language in GlobalVars.helpManager. Help messages elsewhere
		// in this class are sent only while that field is set.
		if ( GlobalVars.loadingLevel == "Level11" )
		{
			if ( GlobalVars.playerName == "Sili" )
				PlayerPrefs.SetInt("Sili",1);
			else
				PlayerPrefs.SetInt("Bili",1);
			
			if ( GlobalVars.lang == "es" )
				GlobalVars.helpManager=Instantiate(Resources.Load("HelpManagerEs"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
			else if ( GlobalVars.lang == "cn" )
				GlobalVars.helpManager=Instantiate(Resources.Load("HelpManagerCn"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
			else if ( GlobalVars.lang == "ru" )
				GlobalVars.helpManager=Instantiate(Resources.Load("HelpManagerRu"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
			else if ( GlobalVars.lang == "pr" )
				GlobalVars.helpManager=Instantiate(Resources.Load("HelpManagerPr"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
			else if ( GlobalVars.lang == "it" )
				GlobalVars.helpManager=Instantiate(Resources.Load("HelpManagerIt"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
			else
				GlobalVars.helpManager=Instantiate(Resources.Load("HelpManager"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
		}
		
		// Read once here; FindAction shows the Level18 bonus help only while this is 0, and
		// FinishBonus increments the same key.
		bonusStatus=PlayerPrefs.GetInt("Level18");
		
		// Setup runs the intro. The two repeating checks start after 3 s: FindAction every 0.2 s
		// and FindCheckPoint every second.
		StartCoroutine("Setup");
		InvokeRepeating("FindAction",3,0.2f);
		InvokeRepeating("FindCheckPoint",3,1);
	}

	/* The Setup coroutine. */
	public IEnumerator Setup ()
	{
		// Fades the camera in from full cover over one second, then waits two seconds before the
		// walk-in starts.
		iTween.CameraFadeAdd();
		iTween.CameraFadeFrom(1,1);
		yield return new WaitForSeconds(2f);
		
		float distance=Vector3.Distance(_transform.position,playerInitPos.position);
		Quaternion lookRot= new Quaternion();
		// Walks the way he turns until within 1 unit of the start marker; the constant downward term
		// keeps the controller pressed onto the ground while walking.
		while ( distance > 1 )
		{
			lookRot = Quaternion.LookRotation(playerInitPos.position-_transform.position);
			
			// Turns toward the marker at 2 times deltaTime per frame while walking forward at 3
			// units/s, so the path curves onto the target instead of heading straight at it.
			_transform.rotation = Quaternion.Slerp(_transform.rotation,lookRot,Time.deltaTime*2);
			distance=Vector3.Distance(_transform.position,playerInitPos.position);
			
			animation.CrossFade("run");
			controller.Move((_transform.forward+new Vector3(0,-1,0))*Time.deltaTime*3);
			
			yield return null;
		}
		
		// Weapons become visible only after arrival.
		animation.CrossFade("idle");
		
		hammer.SendMessage("SetVisible");
		shield.SendMessage("SetVisible");
		
		yield return new WaitForSeconds(1f);
		
		// From here Update reads input.
		setupPlayer=false;
		
		// When a help manager exists, the camera gets the ShowObjective action and the intro holds
		// 14 more seconds before leaving wide-screen.
		if ( GlobalVars.helpManager )
		{
			_camera.SendMessage("SetAction","ShowObjective");
			yield return new WaitForSeconds(14);
		}

		_camera.SendMessage("UnWideScreen");
	}

	/* The update function. */
	public void Update ()
	{
		// During the intro or after the level finishes, the control pad is kept hidden and nothing
		// else in Update runs.
		if ( setupPlayer || GlobalVars.finish )
		{
			if ( controlPad != null )
				if ( controlPad.activeSelf )
					controlPad.SetActive(false);
		}
		else
		{
			// Escape toggles the pause menu: it closes an open one, or opens one only when no
			// scripted action is running.
			if ( Input.GetKeyDown(KeyCode.Escape) )
			{
				if ( GlobalVars.isPause )
				{
					GlobalVars.isPause=false;
					Camera.main.SendMessage("UnWideScreen");
					GlobalVars.inAction=false;
					Destroy(pausaObj);
				}
				else if ( !GlobalVars.inAction )
				{
					if ( GlobalVars.playerName == "Sili" )
						pausaObj=(GameObject)Instantiate(Resources.Load("PausaSili"),new Vector3(0,-1,0),Quaternion.identity);
					else
						pausaObj=(GameObject)Instantiate(Resources.Load("PausaBili"),new Vector3(0,-1,0),Quaternion.identity);
				}
			}
			
			// Died is started on every frame while health is zero or below. isDied is set after
			// the call, and Died checks it before its first yield, so only the first coroutine
			// runs its body and later ones exit at once.
			if ( GlobalVars.health <= 0 )
			{
				StartCoroutine(Died());
				isDied=true;
				return;
			}
			
			// During a scripted action, input and horizontal motion stop. The controller is pushed
			// down 3 units per frame, not scaled by time, until it reports ground, and then idles.
			if ( GlobalVars.inAction )
			{
				if ( controlPad != null )
					if ( controlPad.activeSelf )
						controlPad.SetActive(false);
				
				moveSpeed=0;
				movement=Vector3.zero;
				
				if ( grounded == false )
				{
					flags = controller.Move(new Vector3(0,-3,0));
					grounded = (flags & CollisionFlags.CollidedBelow) != 0;
				}
				else
					animation.CrossFade("idle",0.3f);

				return;
			}
			else
			{
				if ( controlPad != null )
					if ( !controlPad.activeSelf )
						controlPad.SetActive(true);
			}
			
			// While the super power hit clip is under 90% played, the rest of Update is skipped,
			// so the player neither moves nor reads input.
			if ( superPowerHit ) 
			{
				if ( currentAnimState != null && currentAnimState.normalizedTime < 0.9f ) 
					return;
				else
					superPowerHit=false;
			}

			// Inventory icons are opaque while the item is held and at 0.2 alpha otherwise; the
			// alpha checks write the colour only when it must change.
			if( !string.IsNullOrEmpty(GlobalVars.pickedQar) && qarIcon.color.a < 1 ) 
			{
				Color icolor=qarIcon.color;
				icolor.a=1;
				qarIcon.color=icolor;
			}
			if ( string.IsNullOrEmpty(GlobalVars.pickedQar) && qarIcon.color.a >= 1 ) 
			{
				Color icolor=qarIcon.color;
				icolor.a=0.2f;
				qarIcon.color=icolor;
			}

			if ( GlobalVars.banali1 && banaliIcon.color.a < 1 ) 
			{
				Color bcolor=banaliIcon.color;
				bcolor.a=1;
				banaliIcon.color=bcolor;
			}
			if ( !GlobalVars.banali1 && banaliIcon.color.a >= 1 ) 
			{
				Color bcolor=banaliIcon.color;
				bcolor.a=0.2f;
				banaliIcon.color=bcolor;
			}
			
			// lastHit counts down from the 2.0 set by GetHitted; it gates the idle clip, the Push
			// trigger and SetColor's flashing.
			lastHit-=Time.deltaTime;
			
			/* Begin code for platformer games */
			if ( grounded ) 
			{
				// Clears accumulated fall speed on the ground; otherwise gravity would keep
				// growing the downward speed while standing.
				verticalSpeed=0; 
				lastGroundedYPos=transform.position.y;
			}
			
			// SetMoveSpeed blocks input reading for 0.5 s. position keeps its last value during
			// that time, so movement continues in the same direction.
			if ( Time.time-lastTriggerTime > 0.5f )
			{
				if ( isMobile )
				{
					JoystickBase joystick= JoystickBase.GetInstance("stick");
					if ( joystick != null )
					{
						// Joystick input is scaled to 75%, so a full push moves at 0.75 of the
						// mode speed.
						position=new Vector2(joystick.AxisX,joystick.AxisY)*0.75f;
						PlayerTouchControl();
					}
				}
				else
				{
					position=new Vector2 ( Input.GetAxis("Horizontal"), Input.GetAxis("Vertical") );
					PlayerMouseControl();
				}
			}

			// Order within the frame: smooth direction and speed from position, add gravity to
			// verticalSpeed, then scale the whole velocity by deltaTime into one controller move.
			UpdateSmoothedMovementDirection();
			
			verticalSpeed-=gravity*Time.deltaTime;
			
			movement=moveDirection*moveSpeed+new Vector3(0,verticalSpeed,0); 
				
			movement*=Time.deltaTime;
				
			// Move the controller
			if ( currentAnimState == null || currentAnimState.name == "DoubleHit" || !Physics.CheckSphere(_transform.position,3,1024) ) 
				flags=controller.Move(movement); 

	        // When the move above was skipped (an attack clip is set, it is not DoubleHit, and a
	        // collider on the layer in mask 1024 is within 3 units), flags keeps the previous
	        // move's value and grounded comes from that.
	        grounded = (flags & CollisionFlags.CollidedBelow) != 0;
			
			// FreeFall must run after grounded is refreshed so it sees this frame's landing.
			FreeFall();

			// Played once per qualifying landing: dust prefab and land sound. Resetting the dust
			// timer keeps running dust from spawning right away.
			if( isLand == true ) {
				Instantiate(Resources.Load("Tierra"), _transform.position, Quaternion.identity );
				SendMessage("AudioManager","land");
				lastPoshi=Time.time;
				isLand=false;
			}

			// Clip choice: when airborne, or during an attack under 90% played, the current clip
			// is left alone. Otherwise run plays above speed 0.1, and idle plays once lastHit
			// drops below 1.8, which leaves the first 0.2 s of the hurt clip uninterrupted.
			if ( !grounded || (currentAnimState!=null && currentAnimState.normalizedTime < 0.9f ) ) 
			{
				inMovement=true;			
			}
			else if( moveSpeed > 0.1f ) 
			{
				animation.CrossFade("run");
				inMovement=false;

				// Running dust spacing shrinks with speed: at moveSpeed 5 one puff every 0.4 s,
				// and none at speed 2 or below.
				if ( moveSpeed > 2 && Time.time - lastPoshi > ( 2 / moveSpeed ) )
				{
					Instantiate(Resources.Load("Tierra"), _transform.position, Quaternion.identity );
					lastPoshi=Time.time;
				}
			}
			else if ( lastHit < 1.8f ) 
			{
				animation.CrossFade("idle");
				inMovement=false;
			}
			
			// Turns toward moveDirection at 5 times deltaTime per frame; moveDirection is zero
			// only after Reborn.
			if ( moveDirection != Vector3.zero ) 
			{
				Quaternion rotation=Quaternion.LookRotation(moveDirection);
				_transform.rotation=Quaternion.Slerp(_transform.rotation,rotation,Time.deltaTime*5);
			}

			// On landing both jump flags clear and collisions between layers 9 and 10, ignored
			// since Jump, are restored.
			if ( grounded && jumping ) 
			{
				jumping=false;
				djumping=false;
				Physics.IgnoreLayerCollision(9,10,false);
				DidLand(); 
			}
			
			/* End code for platformer games */
		}
	}

	/* The FreeFall method. */
	public void FreeFall () 
	{
		// Airborne frames only accumulate time.
		if ( !grounded ) 
		{
			lastLand+=Time.deltaTime;
			return;
		}

		// Air time divided by the current frame time approximates the number of airborne frames.
		// At 60 fps a 0.15 s fall gives about 9, which is over 6, so isLand is set; a short
		// step-off gives less and only resets the timer.
		if( lastLand/Time.deltaTime > 6   ) 
		{
			isLand=true;
			lastLand=0;

		} 
		else 
		{
			lastLand=0;
		}

		
	}


	/* The Hit coroutine. */
	public IEnumerator Hit () 
	{
		// A new hit is refused while a power hit runs and its clip is under 90% played.
		if ( powerHit && currentAnimState != null && currentAnimState.normalizedTime < 0.9f ) 
			yield break;

		if ( GlobalVars.helpManager )
			GlobalVars.helpManager.SendMessage("ShowText",new Vector2(2,float.PositiveInfinity));
		
		// In the air the attack is hit3, queued after the current clip, renamed DoubleHit and
		// costing 5 hammer energy; DoubleHit then applies the area blow at half the clip.
		if ( jumping ) 
		{
			animName="hit3";
			RestHammerEnergy(5);
			currentAnimState=animation.CrossFadeQueued(animName,0,QueueMode.CompleteOthers);
			currentAnimState.name="DoubleHit";
			StartCoroutine(DoubleHit());
			StartCoroutine(SetTrail());
		}
		else
		{
			// On the ground a new swing needs 0.35 s since the last one.
			if ( Time.time-lastHitAnimPlay > 0.35f )
			{
				powerHit=false;
				
				SendMessage("AudioManager","hit");
				
				// Combo choice: within 1 s of hit1 play hit2, otherwise within 1 s of hit2 play
				// hit3, otherwise restart with hit1. Presses at 0, 0.5 and 1.2 s give hit1, then
				// hit2, then hit3 (lastHit1 is then 1.2 s old and lastHit2 0.7 s old).
				if ( Time.time-lastHit1 < 1 ) 
				{
					animName="hit2";
					lastHit2=Time.time;
				}
				else if ( Time.time-lastHit2 < 1 ) 
					animName="hit3";
				else
				{
					animName="hit1";
					lastHit1=Time.time;
				}
				
				// PlayNow cuts in with a 0.3 s fade, and the state's speed then comes from
				// hitSpeed.
				currentAnimState=animation.CrossFadeQueued(animName,0.3f,QueueMode.PlayNow);
				
				currentAnimState.speed=hitSpeed;

				lastHitAnimPlay=Time.time;

				StartCoroutine(SetTrail());

				RestHammerEnergy(1);
			}
				
		}
		
		// After a double jump the hit becomes a slam. Downward speed comes from hitLandSpeed (1
		// times 0.0167 times -100 gives about -1.67 at 60 fps), and the clip runs at 5 times speed
		// but is held at or below half. For one second, any input once the clip is past 20% pushes
		// moveSpeed to 10 and drops dust on every second such frame.
		if ( djumping ) 
		{
			powerHit=true;
			verticalSpeed=hitLandSpeed*Time.deltaTime*-100;
			currentAnimState.speed=5;
			float timer=1;
			int counter=0;
			while ( timer > 0 ) 
			{
				if ( currentAnimState == null ) 
					break;
				
				currentAnimState.normalizedTime=Mathf.Min(currentAnimState.normalizedTime,0.5f);
						
				timer-=Time.deltaTime;
				
				if ( Mathf.Abs(position.x) > 0 || Mathf.Abs(position.y) > 0 )
				{
					if ( currentAnimState.normalizedTime > 0.2f )
					{
						counter++;
						
						if ( counter%2==0 )
							Instantiate(Resources.Load("Tierra2"), _transform.position, Quaternion.identity ); 
						
						moveSpeed=10.0f;
					}
				}
				
				yield return null;
			}
		}

		// Marks an action in progress; Update sets it back to false once the character runs or
		// idles.
		inMovement=true;
	}
		
	/* The coroutine PowerHit. */
	public IEnumerator PowerHit () 
	{
		// Ignored while a super power hit is already running.
		if ( superPowerHit == false ) 
		{
			// Waits for landing while pressing verticalSpeed down on each frame; Update clears
			// jumping and djumping on ground contact.
			while ( jumping || djumping ) 
			{
				verticalSpeed=hitLandSpeed*Time.deltaTime*-100;
				
				yield return null;
			}
			
			currentAnimState=animation.CrossFadeQueued("powerhit",0,QueueMode.PlayNow);
			
			currentAnimState.name="PowerHit";
			
			// This flag freezes Update until the powerhit clip passes 90%, and SuperDoubleHit
			// delivers the blow at 50%.
			superPowerHit=true;
			
			StartCoroutine(SuperDoubleHit());
		}
	}
		
	/* The jump funtion. */
	public void Jump () 
	{
		// First press: full jumpSpeed upward, the jump clip, and collisions between layers 9 and
		// 10 ignored until Update sees the landing.
		if ( jumping == false ) 
		{
			verticalSpeed = jumpSpeed;
			jumping=true;
			lastJump=animation.CrossFadeQueued("jump",0.3f,QueueMode.PlayNow);
			
			Physics.IgnoreLayerCollision(9,10,true);
			
			SendMessage("AudioManager","jump");
			
		}
		else if ( djumping == false ) 
		{
			// The second press in the air resets upward speed to jumpSpeed instead of adding to
			// it; a third press changes nothing but inMovement.
			verticalSpeed=jumpSpeed;
			djumping=true;
			animation.CrossFade("double");
			SendMessage("AudioManager","djump");
		}
		
		inMovement=true;
	}
	
	/* The PlayerMouseControl method. */
	public void PlayerMouseControl () 
	{
		// Desktop input: only the first matching branch of this chain runs per frame. z hits, the
		// Jump button jumps unless already double-jumping, clicks on the use and super HUD buttons
		// act, x also uses, and h applies 30 damage.
		if ( Input.GetKeyDown("z") ) 
			StartCoroutine(Hit());
		else if ( Input.GetButtonDown("Jump") && !djumping ) 
			Jump();
		else if ( Input.GetMouseButtonDown(0) && useButton.enabled && useButton.HitTest(Input.mousePosition)) 
		{
			// actionObject is the object FindAction last found within 3 units; the use button
			// stays off until FindAction enables it again.
			actionObject.SendMessage("Action");
			useButton.enabled=false;
		}
		else if ( Input.GetMouseButtonDown(0) && superButton.enabled && superButton.HitTest(Input.mousePosition)) 
		{
			StartCoroutine(PowerHit());
			superButton.enabled=false;
		}
		else if ( Input.GetKeyDown("x") && useButton.enabled ) 
			actionObject.SendMessage("Action");
		else if ( Input.GetKeyDown("h") ) 
			GetHitted(30);
		
		// Clicks are tested separately against the hit, jump and pause buttons, so the same frame
		// can also run a branch from the chain above.
		if ( Input.GetMouseButtonDown ( 0 ) ) 
		{
			if ( hitButton != null && hitButton.HitTest(Input.mousePosition) ) 
				StartCoroutine(Hit()); 
			else if ( jumpButton != null && jumpButton.HitTest(Input.mousePosition) ) 
				Jump(); 
			else if ( pausa != null && pausa.HitTest(Input.mousePosition) ) 
			{
				if ( GlobalVars.playerName == "Sili" )
					pausaObj=(GameObject)Instantiate(Resources.Load("PausaSili"),new Vector3(0,-1,0),Quaternion.identity);
				else
					pausaObj=(GameObject)Instantiate(Resources.Load("PausaBili"),new Vector3(0,-1,0),Quaternion.identity);
			}
		}
	}
		
	/* The PlayerTouchControl method. */
	public void PlayerTouchControl () 
	{
		Touch touch;

		// Each touch that began this frame acts on the first button it lands in, in the order hit,
		// jump, use, super, pause; several fingers can trigger several actions in one frame.
		for ( int count = 0 ; count < Input.touchCount; count++ ) 
		{
			touch = Input.GetTouch(count);
			
			if( touch.phase == TouchPhase.Began ) 
			{
				if ( hitButton.HitTest(touch.position) ) 
					StartCoroutine(Hit());
				else if ( jumpButton.HitTest(touch.position) ) 
					Jump();
				else if( useButton.enabled && useButton.HitTest(touch.position) ) 
				{
					actionObject.SendMessage("Action");
					useButton.enabled=false;
				}
				else if( superButton.enabled && superButton.HitTest(touch.position) ) 
				{
					// Touch clears superHit before the power hit, so FindAction hides the super
					// button on its next run.
					superHit=false;
					StartCoroutine(PowerHit());
					superButton.enabled=false;
				}
				else if ( pausa != null  && pausa.HitTest(touch.position) ) 
				{
					if ( GlobalVars.playerName == "Sili" )
						pausaObj=(GameObject)Instantiate(Resources.Load("PausaSili"),new Vector3(0,-1,0),Quaternion.identity);
					else
						pausaObj=(GameObject)Instantiate(Resources.Load("PausaBili"),new Vector3(0,-1,0),Quaternion.identity);
				}
			}
		}
	}
	/* The UpdateSmoothedMovementDirection method. */
	public void UpdateSmoothedMovementDirection () 
	{
		
		// Forward vector relative to the camera along the x-z plane	
		Vector3 forward=_camera.transform.TransformDirection(Vector3.forward);
		forward.y=0;
		forward=forward.normalized;
		
		// Right is forward rotated 90 degrees about Y: forward (0,0,1) gives right (1,0,0).
		Vector3 right=new Vector3(forward.z,0,-forward.x);
		
		// Input maps onto the camera axes, and the length keeps the input strength, so full right
		// on a keyboard gives length 1.
		Vector3 targetDirection=position.x*right+position.y*forward;
		
		// Smoothly interpolate the current direction from the current direction to the direction indicated by input
		if ( targetDirection != Vector3.zero ) 
		{
			// Direction changes only while there is input, so releasing the stick keeps the last
			// facing; normalising keeps it unit length after the lerp.
			moveDirection=Vector3.Lerp(moveDirection,targetDirection,smoothDirection*Time.deltaTime);
			
			moveDirection=moveDirection.normalized;
		}
		
		// Smoothly interpolate the speed towards the target speed

		float curSmooth=smoothSpeed*Time.deltaTime;
		
		// Speed changes half as fast in the air.
		if ( grounded == false ) 
			curSmooth*=0.5f;

		if ( djumping == true )
			speed=speedInDJump;
		else if ( jumping == true )
			speed=speedInJump;
		else
			speed=speedInIdle;

		// Speed eases toward input strength times the mode speed. With the defaults, full input
		// targets 5 on the ground, 3 after one jump and 2 after a double jump, and with no input
		// it eases to 0.
		moveSpeed=Mathf.Lerp(moveSpeed, targetDirection.magnitude*speed, curSmooth );
	
	}
	
	/* The DoubleHit coroutine. */
	public IEnumerator DoubleHit () 
	{
		// Polls on each frame until the current clip passes half. Then it shakes the camera,
		// spawns a one-second flash and pushes every Monster-tagged object within 2 units with 1.5
		// times the hammer energy, once.
		while ( true ) 
		{
			if ( currentAnimState != null && currentAnimState.normalizedTime >= 0.5f ) 
			{
				iTween.ShakePosition(_camera,iTween.Hash("y", 0.2f, "time", 0.5f));
				
				if ( GlobalVars.playerName == "Sili" )
					Destroy(Instantiate(Resources.Load("FlashbangSili"),_transform.position,Quaternion.identity),1);
				else
					Destroy(Instantiate(Resources.Load("Flashbang"),_transform.position,Quaternion.identity),1);
				
				_camera.SendMessage("Flash", new Color(1,1,1,0.3f) );
				
				SendMessage("AudioManager","power");
				
				GameObject[] monsters=GameObject.FindGameObjectsWithTag("Monster");
				foreach ( GameObject monster in monsters ) 
				{
					if ( Vector3.Distance(_transform.position,monster.transform.position) < 2 )
						monster.SendMessage("AddForze",GlobalVars.hammerEnergy*1.5f);
				}
				
				break;
			}

			yield return null;
		}
	}
	
	/* The SuperDoubleHit coroutine. */
	public IEnumerator SuperDoubleHit () 
	{
		// Same pattern with a bigger shake and flash and a fixed force of 200 within 4 units;
		// superHit is cleared afterwards.
		while ( true ) 
		{
			if ( currentAnimState != null && currentAnimState.normalizedTime >= 0.5f ) 
			{
				iTween.ShakePosition(_camera,iTween.Hash("y", 0.5f, "time", 0.5f));
				
				Destroy(Instantiate(Resources.Load("FlashbangBig"),_transform.position,Quaternion.identity),1);
				
				_camera.SendMessage("Flash", new Color(1,1,1,0.3f) );
				
				SendMessage("AudioManager","superpower");
				
				GameObject[] monsters=GameObject.FindGameObjectsWithTag("Monster");
				foreach ( GameObject monster in monsters ) 
				{
					if ( Vector3.Distance(_transform.position,monster.transform.position) < 4 )
						monster.SendMessage("AddForze",200);
				}
				
				superHit=false;
				
				break;
			}

			yield return null;
		}
	}
		
	/* The GetSpeed method. */
	public float GetSpeed () 
	{
		return moveSpeed;
	}
	
	/* The IsJumping method. */
	public bool IsJumping () 
	{
		return jumping;
	}
	
	/* The GetDirection method. */
	public Vector3 GetDirection () 
	{
		return moveDirection;
	}
	
	/* The DidLand method. */
	public void DidLand () 
	{
		// Restores normal playback speed on the stored jump clip after landing.
		if ( lastJump != null ) 
			lastJump.speed=1;
	}

	/* The SetCollider method. */
	public void SetCollider()
	{
		// Turns the hammer collider from a trigger into a solid collider.
		hammer.collider.isTrigger=false;
	}
	
	/* The SetTrail coroutine. */
	public IEnumerator SetTrail () 
	{
		if ( currentAnimState == null ) 
			yield break;
		
		float animLength;
		float startTime;
		// The state is captured at the start, so a later attack does not change which clip this
		// loop watches.
		AnimationState animState=currentAnimState;
		animLength=animState.clip.length;
		startTime=Time.time;
		// The hammer trail is switched off, turned on once the clip is 30% played, and off again
		// after the clip length or 0.8 s, whichever comes first.
		hammer.SendMessage("SetEmit",false);
		while ( (Time.time-startTime) < animLength ) 
		{
			if ( animState != null && animState.normalizedTime > 0.3f ) 
				hammer.SendMessage("SetEmit",true);
			
			if ( (Time.time-startTime) > 0.8f ) 
				break;
			
			yield return null;
		}
			
		hammer.SendMessage("SetEmit",false);
	}

	/* The GetHitted method. */
	public void GetHitted ( int hitAmount ) 
	{
		// Attacks renamed PowerHit or DoubleHit make the player immune to hits.
		if ( currentAnimState != null ) 
		{
			if ( currentAnimState.name == "PowerHit" || currentAnimState.name == "DoubleHit" )
				return;
		}

		// The hurt clip and sound play only while health is above zero; the shake, cooldown,
		// shield damage and rim flash still run at zero health.
		if ( GlobalVars.health > 0 )
		{
			animation.CrossFade("hitted",0.3f);
			SendMessage("AudioManager","hitted");
		}
		
		iTween.ShakePosition(Camera.main.gameObject,iTween.Hash("x", 0.025f, "time", 0.25f));
		
		// Two-second cooldown read by Update, OnTriggerEnter's Push check and SetColor.
		lastHit=2.0f;
		
		shield.SendMessage("RestEnergy",hitAmount);
		
		StartCoroutine(SetColor());
	}

	/* The OnTriggerEnter method. */
	public void OnTriggerEnter ( Collider col ) 
	{
		// Tags and names are checked in this order, and only the first matching branch runs.
		if ( col.tag == "Nature" ) 
			col.gameObject.SendMessage("Wave");
		else if ( col.tag == "Water" )
			GlobalVars.health=0;
		else if ( col.tag == "TriggerAction" ) 
		{
			String strName=col.name;
			if ( strName == "Action1" ) 
			{
				GlobalVars.action1=true;
			}
			else if ( strName == "Action2" ) 
			{
				// Action2 fires only while banali1 is held, and consumes it.
				if ( GlobalVars.banali1 ) 
				{
					actionManager.SendMessage("ActionManager","Action2");
					GlobalVars.banali1=false;
				}
			}
			else if ( strName == "TeleportBase" ) 
			{
				GlobalVars.teleport=true;
				actionManager.SendMessage("ActionManager","Teleport");
			}
			else if ( strName == "TeleportBase2" ) 
			{
				GlobalVars.teleport=true;
				actionManager.SendMessage("ActionManager","Teleport2");
			}
		}
		else if ( col.tag == "Banali") 
		{
			col.gameObject.SendMessage("Action");
			GlobalVars.banali1=true;
		}
		else if ( col.tag == "Qarer") 
		{
			// A Qarer accepts only the carried item whose name matches it; otherwise one of two
			// help texts is shown, depending on whether something is carried.
			if ( col.name == GlobalVars.pickedQar ) 
			{
				GlobalVars.pickedQar=String.Empty;
				col.transform.parent.SendMessage("Activate",col.gameObject);
			}
			else if ( GlobalVars.pickedQar != String.Empty && GlobalVars.helpManager )
				GlobalVars.helpManager.SendMessage("ShowText",new Vector2(18,100));
			else if ( GlobalVars.pickedQar == String.Empty && GlobalVars.helpManager )
				GlobalVars.helpManager.SendMessage("ShowText",new Vector2(19,100));
		}	
		else if ( col.name == "Door2Collider" ) 
		{
			// Door exit: turns the player to the door's Y angle plus 90 degrees and starts
			// WalkAway.
			actionManager.SendMessage("ActionManager","Finish");
			float angle=Mathf.Abs(col.transform.rotation.eulerAngles.y)+90;
			Vector3 yRot=_transform.eulerAngles;
			yRot.y=angle;
			_transform.eulerAngles=yRot;
			StartCoroutine(WalkAway());
		}
		else if ( col.name == "FireBallsInitArea" && fireBalls != null ) 
		{
			fireBalls.SendMessage("Setup",true);
		}
		else if ( col.name == "FireBallsInitArea2" && fireBalls2 != null ) 
		{
			fireBalls2.SendMessage("Setup",true);
		}
		else if ( col.name == "FireBallsArea" && fireBalls != null ) 
		{
			fireBalls.SendMessage("Setup",true); 
			// FireBallsArea shifts the static Sidescroll offset to -5; OnTriggerExit puts it back
			// to 0.
			Sidescroll.extraX=-5;
		}
		else if ( col.name == "FireBallsArea2" && fireBalls2 != null ) 
		{
			fireBalls2.SendMessage("Setup",true);
		}
		else if ( col.tag == "Push" && lastHit <= 0 )
		{
			// Push deals 100 damage, and only once the 2 s cooldown from the last hit has run out.
			GetHitted(100);
		}
	}
	
	/* The OnTriggerExit method. */
	public void OnTriggerExit ( Collider col ) 
	{
		// Leaving a fire-ball area sends Setup false to its fire-ball object.
		if ( col.name == "FireBallsArea" && fireBalls != null ) 
		{
			Sidescroll.extraX=0;
			fireBalls.SendMessage("Setup",false);
		}
		else if ( col.name == "FireBallsArea2" && fireBalls2 != null ) 
		{
			fireBalls2.SendMessage("Setup",false);
		}
	}
	
	/* The OnControllerColliderHit method. */
	public void OnControllerColliderHit ( ControllerColliderHit hit ) 
	{
		// Touching a collider named knopka sends it Action.
		if ( hit.collider.name == "knopka" ) 
			hit.gameObject.SendMessage("Action");
	}

	/* The SetColor coroutine. */
	public IEnumerator SetColor () 
	{
		// Red camera flash, then the rim alternates red and blue every 0.5 s while lastHit is
		// positive (about two cycles after a 2.0 cooldown), and finally returns to the character's
		// own colour.
		_camera.SendMessage("Flash",new Color(1,0,0,0.4f) );
		while ( lastHit > 0 ) 
		{
			playerMaterial.SetColor("_RimColor", Color.red );
			yield return new WaitForSeconds(0.5f);
			playerMaterial.SetColor("_RimColor", Color.blue );
			yield return new WaitForSeconds(0.5f);
		}
		if ( GlobalVars.playerName=="Sili" )
			playerMaterial.SetColor("_RimColor", Color.red );
		else
			playerMaterial.SetColor("_RimColor", Color.blue );
	}

	/* The SetMoveSpeed function. */
	public void SetMoveSpeed () 
	{
		// Starts Update's 0.5 s input lockout.
		lastTriggerTime=Time.time;
	}
		
	
	/* The Died coroutine. */
	public IEnumerator Died ()
	{
		// Plays die and waits until it is 90% played. Outside gameMode it then drops coins if any,
		// waits a second and deactivates the player; in gameMode it reloads the scene instead.
		if ( isDied == false )
		{
			AnimationState dieState=animation.CrossFadeQueued("die",0.3f,QueueMode.PlayNow);
			
			SendMessage("AudioManager","die");
			
			// The null check ends the wait if the clip state is missing.
			while ( dieState != null && dieState.normalizedTime < 0.9f ) 
				yield return null;
			
			if ( GlobalVars.coins > 0 && GlobalVars.gameMode == false ) 
				RestCoins();
			
			yield return new WaitForSeconds(1);
			
			if ( GlobalVars.gameMode == false ) 
				gameObject.SetActive(false);
			else
				Application.LoadLevel(Application.loadedLevel);
		}
		
	}


	/* The RestCoins method. */
	public void RestCoins () 
	{
		// Random.Range with ints excludes the maximum, so 0–11 coins worth 5, 0–7 worth 10, 0–5
		// worth 15, 0–3 worth 20 and 0–1 worth 25 are spawned, at most 285 in all. For example,
		// counts 3, 2, 1, 0, 1 give 15+20+15+0+25 = 75.
		int numItems=UnityEngine.Random.Range(0,12);
		int totalRest=0;
		// The loop header adds each coin's value to totalRest as it counts down.
		for ( ; numItems>0 ; numItems--, totalRest+=5 ) 
			Instantiate(Resources.Load("Kopek1"),_transform.position+new Vector3(0,1,0),Quaternion.identity);
		
		numItems=UnityEngine.Random.Range(0,8);
		
		for ( ; numItems>0 ; numItems--, totalRest+=10 ) 
			Instantiate(Resources.Load("Kopek2"),_transform.position+new Vector3(0,1,0),Quaternion.identity);

		numItems=UnityEngine.Random.Range(0,6);
		
		for ( ; numItems>0 ; numItems--, totalRest+=15 ) 
			Instantiate(Resources.Load("Kopek3"),_transform.position+new Vector3(0,1,0),Quaternion.identity);

		numItems=UnityEngine.Random.Range(0,4);
		
		for ( ; numItems>0 ; numItems--, totalRest+=20 ) 
			Instantiate(Resources.Load("Kopek4"),_transform.position+new Vector3(0,1,0),Quaternion.identity);

		numItems=UnityEngine.Random.Range(0,2);
		
		for ( ; numItems>0 ; numItems--, totalRest+=25 ) 
			Instantiate(Resources.Load("Kopek5"),_transform.position+new Vector3(0,1,0),Quaternion.identity);

		GlobalVars.coins-=totalRest;
		// Clamped so a large drop never leaves a negative balance.
		GlobalVars.coins=Mathf.Max(0,GlobalVars.coins);
	}

	/* The Reborn method. */
	public void Reborn () 
	{
		// Clearing isDied lets a later death run Died again; weapons, colour, motion state and
		// facing are reset too.
		isDied=false;
		
		SendMessage("AudioManager","reborn");
		
		if ( GlobalVars.playerName == "Sili" )
			playerMaterial.SetColor("_RimColor", Color.red );
		else
			playerMaterial.SetColor("_RimColor", Color.blue );
		
		shield.SendMessage("Restart");
		hammer.SendMessage("Restart");
		
		moveSpeed=0;
		position=Vector2.zero;
		moveDirection=Vector3.zero;
		
		_transform.rotation=Quaternion.identity;
	}

	/* The WalkAway coroutine. */
	public IEnumerator WalkAway () 
	{
		// Kills and coins are saved before the exit walk.
		int dragonsKilled=PlayerPrefs.GetInt("DragonsKilled");
		PlayerPrefs.SetInt("DragonsKilled",dragonsKilled+GlobalVars.dragonsKilled);
		PlayerPrefs.SetInt("Money",GlobalVars.coins);
		
		// The controller is disabled so Translate moves the player without collision: 4 s at 3
		// units/s, about 12 units.
		controller.enabled=false;
		float walkTime=4;
		
		while ( walkTime > 0 ) 
		{
			animation.CrossFade("run");
			_transform.Translate(Vector3.forward*Time.deltaTime*3);
			walkTime-=Time.deltaTime;
			yield return null;
		}
		
		string levelName=Application.loadedLevelName;
		
		int lastLevelPalma=PlayerPrefs.GetInt("LastLevelPalma");
		int lastLevelLava=PlayerPrefs.GetInt("LastLevelLava");
		
		// Progress only rises: each level raises its world's last-level value to the next index if
		// it is lower. Level17 sets lava to 1 only from 0, and Level27 marks the current player as
		// finished.
		switch ( levelName ) 
		{
			case "Level11":
				if ( lastLevelPalma < 2 )
					PlayerPrefs.SetInt("LastLevelPalma",2);
				break;
			case "Level12":
				if ( lastLevelPalma < 3 )
					PlayerPrefs.SetInt("LastLevelPalma",3);
				break;
			case "Level13":
				if ( lastLevelPalma < 4 )
					PlayerPrefs.SetInt("LastLevelPalma",4);
				break;
			case "Level14":
				if ( lastLevelPalma < 5 )
					PlayerPrefs.SetInt("LastLevelPalma",5);
				break;
			case "Level15":
				if ( lastLevelPalma < 6 )
					PlayerPrefs.SetInt("LastLevelPalma",6);
				break;
			case "Level16":
				if ( lastLevelPalma < 7 )
					PlayerPrefs.SetInt("LastLevelPalma",7);
				break;
			case "Level17":
				if ( lastLevelLava == 0 )
					PlayerPrefs.SetInt("LastLevelLava",1);
				break;
			case "Level21":
				if ( lastLevelLava < 2 )
					PlayerPrefs.SetInt("LastLevelLava",2);
				break;
			case "Level22":
				if ( lastLevelLava < 3 )
					PlayerPrefs.SetInt("LastLevelLava",3);
				break;
			case "Level23":
				if ( lastLevelLava < 4 )
					PlayerPrefs.SetInt("LastLevelLava",4);
				break;
			case "Level24":
				if ( lastLevelLava < 5 )
					PlayerPrefs.SetInt("LastLevelLava",5);
				break;
			case "Level25":
				if ( lastLevelLava < 6 )
					PlayerPrefs.SetInt("LastLevelLava",6);
				break;
			case "Level26":
				if ( lastLevelLava < 7 )
					PlayerPrefs.SetInt("LastLevelLava",7);
				break;
			case "Level27":
				if ( GlobalVars.playerName == "Sili" )
					PlayerPrefs.SetInt("FinishSili",1);
				else
					PlayerPrefs.SetInt("FinishBili",1);
				break;

		}

		// Level17 and Level27 load fixed scenes; every other level returns to the planet scene
		// named in GlobalVars.
		if ( levelName == "Level17" ) 
			Application.LoadLevel("Planets");
		else if ( levelName == "Level27" ) 
			Application.LoadLevel("SiliBili");
		else
			Application.LoadLevel(GlobalVars.planetName);
	}

	/* The Teleport coroutine. */
	public IEnumerator Teleport ( Vector3 pos ) 
	{
		// The effect at the destination is destroyed after a second. Half a second after it
		// appears, the player is placed there and pending movement is cleared.
		Destroy( Instantiate(Resources.Load("HelixHealing"),pos,Quaternion.identity),1.0f );
		yield return new WaitForSeconds(0.5f);
		
		movement=Vector3.zero;
		_transform.position=pos;
	}
		
	/* The ShowGold method. */
	public void ShowGold () 
	{
		String coinStr=GlobalVars.coins.ToString();
		int maxNum=6;
		// Builds a rich-text string padded to six digits: 1234 coins gives x 001234 inside a
		// colour tag, and seven or more digits get no padding.
		goldText.text="<color='#F0A500'>";
		goldText.text+="x ";
		for ( int i=0 ; i < maxNum-coinStr.Length ; i++ )
			goldText.text+="0";
			
		goldText.text+=GlobalVars.coins;
		goldText.text+="</color>";
	}

	/* The FindCheckPoint method. */
	public void FindCheckPoint () 
	{
		GameObject[] points=GameObject.FindGameObjectsWithTag("CheckPoint");
				
		// Distance ignores z, and every point within 3 units overwrites the checkpoint, so the
		// last one in search order wins.
		foreach ( GameObject point in points ) 
			if ( Vector3.Distance(new Vector3(_transform.position.x,_transform.position.y,0),new Vector3(point.transform.position.x,point.transform.position.y,0)) <= 3f )
				GlobalVars.checkPoint=point.transform.position; 
	}

	/* The FindAction method. */
	public void FindAction ()
	{
		actions=GameObject.FindGameObjectsWithTag("Action");
		// Reset on every run: the use button shows only while an action object is within 3 units,
		// and the super button follows superHit.
		useButton.enabled=false;
		if ( superHit )
		{
			superButton.enabled=true;
			if ( GlobalVars.helpManager )
				GlobalVars.helpManager.SendMessage("ShowText",new Vector2(23,300));
		}
		else
			superButton.enabled=false;

		foreach ( GameObject action in actions ) 
		{
			// The first action within 3 units in search order is chosen. Qar objects stay unusable
			// while one is carried, and Zamok while banali1 is not held.
			if ( Vector3.Distance(_transform.position,action.transform.position) <= 3 ) 
			{
				actionObject=action;
				useButton.enabled=true;
				if ( actionObject.name.IndexOf("Qar") != -1 && GlobalVars.pickedQar != String.Empty )
					useButton.enabled=false;
				if ( actionObject.name == "Zamok" && GlobalVars.banali1 == false ) 
					useButton.enabled=false;

				if ( GlobalVars.helpManager && actionObject.name.IndexOf("Qar") != -1 && GlobalVars.qarCount < 3 )
					if ( GlobalVars.pickedQar != String.Empty )
						GlobalVars.helpManager.SendMessage("ShowText",new Vector2(6,100));
					else
						GlobalVars.helpManager.SendMessage("ShowText",new Vector2(3,100));
				break;
			}
		}

		// With nothing to use, help texts are picked from the enemy count in the ranges 3–5, 6–8
		// and above 8, and from qarCount.
		if ( !useButton.enabled && GlobalVars.helpManager )
		{
			if ( GlobalVars.enemiesInArea >= 3 && GlobalVars.enemiesInArea <= 5 )
				GlobalVars.helpManager.SendMessage("ShowText",new Vector2(10,300));

			if ( GlobalVars.enemiesInArea > 5 && GlobalVars.enemiesInArea <= 8 )
				GlobalVars.helpManager.SendMessage("ShowText",new Vector2(11,300));

			if ( GlobalVars.enemiesInArea > 8 )
				GlobalVars.helpManager.SendMessage("ShowText",new Vector2(12,300));

			if ( GlobalVars.qarCount <= 4 )
				GlobalVars.helpManager.SendMessage("ShowText",new Vector2(14,300));

			if ( GlobalVars.qarCount <= 3 )
			{
				if ( GlobalVars.gameMode )
					GlobalVars.helpManager.SendMessage("ShowText",new Vector2(15,300));
				else
				{
					GlobalVars.helpManager.SendMessage("ShowText",new Vector2(22,300));
					GlobalVars.helpManager.SendMessage("ShowText",new Vector2(24,300));
				}
			}
		}
		
		// In Level18 before any bonus has been recorded, the first run creates a local help
		// manager for the language and shows one text; later runs show another.
		if ( levelName == "Level18" && bonusStatus == 0 )
		{
			if ( !helpManager )			
			{
				if ( GlobalVars.lang == "es" )
					helpManager=Instantiate(Resources.Load("HelpManagerEs"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
				else if ( GlobalVars.lang == "cn" )
					helpManager=Instantiate(Resources.Load("HelpManagerCn"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
				else if ( GlobalVars.lang == "ru" )
					helpManager=Instantiate(Resources.Load("HelpManagerRu"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
				else if ( GlobalVars.lang == "pr" )
					helpManager=Instantiate(Resources.Load("HelpManagerPr"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
				else if ( GlobalVars.lang == "it" )
					helpManager=Instantiate(Resources.Load("HelpManagerIt"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
				else
					helpManager=Instantiate(Resources.Load("HelpManager"),new Vector3(0.5f,0,0),Quaternion.identity) as GameObject;
				
				helpManager.SendMessage("ShowText",new Vector2(20,1000));
			}
			else
				helpManager.SendMessage("ShowText",new Vector2(21,1000));
		}
	}

	/* The SetHealth method. */
	public void SetHealth ( float amount ) 
	{
		// Health and shield changes are forwarded to the shield object, and hammer energy changes
		// to the hammer.
		shield.SendMessage("AddHealth",amount);
	}

	/* The SetShield method. */
	public void SetShield ( float amount ) 
	{
		shield.SendMessage("AddShield",amount);
	}

	/* The SetHammerEnergy method. */
	public void SetHammerEnergy ( float amount ) 
	{
		hammer.SendMessage("AddEnergy",amount);
	}
		
	/* The RestHammerEnergy method. */
	public void RestHammerEnergy ( int amount ) 
	{
		hammer.SendMessage("RestEnergy",amount);
	}

		
	/* The SetSuperHit method. */
	public void SetSuperHit () 
	{
		// The next FindAction run enables the super button.
		superHit=true;
	}

	/* The FinishBonus coroutine. */
	public IEnumerator FinishBonus () 
	{
		// Increments the saved count under the level's name, which Start reads back as bonusStatus
		// for Level18, saves coins, and returns to the planet scene after 4 s.
		actionManager.SendMessage("ActionManager","FinishBonus");
		int count=PlayerPrefs.GetInt(levelName);
		count++;
		PlayerPrefs.SetInt(levelName,count);
		PlayerPrefs.SetInt("Money",GlobalVars.coins);
		
		yield return new WaitForSeconds(4);
		
		Application.LoadLevel(GlobalVars.planetName);
	}
}
