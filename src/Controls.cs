using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using InControl;

public class Controls : MonoBehaviour {
    // Mobile Control Scheme
    public enum MobileControlType {
        Tap,
        Tilt,
        Joystick,
    }
    public MobileControlType mobileControlType;
    private Vector3 tiltCenter; // tilt controls need to be recalibrated for each level
    private Vector3 currentTilt;

    // This is used to store the location on the screen that our finger first touched
    Vector2 virtualJoystickCenter;
    // The finger ID of the finger that is controlling the virtual joystick
    int virtualJoystickFingerID = -1;
    // Virtual joystick image
    public GameObject virtualJoystickMesh;

    // Particles of beautiful light.
    public ParticleEmitter popEmitter;

    Vector2 touchCoords;
    // My transform
    public Transform myTransform;
    public static Transform myTransformStatic;

    // Camera and its transform to determine where the OSY is, and where to go
    public Camera cam;
    public Camera UIcam;
    public Vector3 moveToLocation;

    // Take care of moving the OSY forward and backward.
    public Vector3 moveDirection = Vector3.zero;

    // Whether or not the particle adder GUI is displayed.
    static public bool displayParticleAdderGUI = false;

    // Keep track of how many OSY particles are enabled.
    static public int NumParticlesEnabled = 0;

    // The number of OSY particles we want the player to be at.
    static public int particleTarget = 3;

    // Particle emmiter for the destruction of osy
    private ParticleEmitter pemitter;

    // Perform input calculations.
    private float diffx;
    private float diffz;
    private Vector3 screenSpace;
    private Vector3 tempv3;
    private Ray ray;
    private RaycastHit hit;

    // Geometry variables
    public GameObject osyModel;
    public GameObject osyNuc;
    public Material osyMaterial;
    private GameObject pruneBone;
    public CapsuleCollider capCollider;

    // Types of OSY
    private Color osyNormalColor;

    private float currentScale;
    private float normalScale;
    private float osyDeathScaleLow;
    private float osyDeathScaleLowWarning;
    private float osyDeathScaleHigh;
    private float osyDeathScaleHighWarning;
    private float normalColliderRadius;
    static public float normalOsyRadius = 2.4f;
    static public float osyNucleusRadius = 0.8f;

    private float scaleGoal;
    private float scaleDiff;
    private float particlePercent;
    private float scaleFactor;
    private Vector3 normScaleV3;
    private int particleDiff;

    private float pruneT;
    private float osyColorT; // Color interpolation.
    bool playedWarning;

    // Audio Clips
    public AudioSource myAudioSource;
    public AudioClip OsyPop;
    public AudioClip OsyHitDeathCrystal;
    public AudioClip OsyTooSmall;
    public AudioClip collectedStar;
    public AudioClip collectedLastStar;
    public AudioClip OsyDangerWarning;
    public AudioClip OxyVent;
    public AudioClip movableCrystal;


    // Boosting
    static public bool boosting = false;
    private float boostTime = 5f;
    private string otherTag;
    private Color boostColor;
    public Rigidbody osyRigidbody;
    static public bool calculateMass = false;
    private float normalSpeed = 3f;
    private float boostSpeed = 6f;
    private float normalMass;
    private float maxMass = 20000f;
    private float massT;
    private float boostEndTime;

    // Resetting OSY for no bug-free level reset!
    static public float counter = 0f;
    private bool respawningOffset;

    //OSY trail
    public GameObject trail;
    private Color trailColor;
    bool moving; // is Osy actually moving or working a psoition to move to? used for idle animation cross fade/play
    private Vector3 trailAngle;
    public float trailCalulatedAngle; //angle Amount
    public float trailAngleDiff;

    bool touchOrClickStartedOnButton;
    int touchButtonFingerID = -1;

    public static float currentOsyRadius;

    public OsyParticleManager osyParticleManager;

    private OsyParticleManager.Bit lastAddedBit;
    private Stack<OsyParticleManager.Bit> bitStack;

    //For prune respawn tracking
    public MenuManager menuManager;

    private float lastMoveLogTime;

    //Idle timer for mouse lock
    private float mouseTimeout = 3f;


    public GameObject[] osyParticleArray = new GameObject[15];
    public ParticleLookAtStar[] particleScriptArray = new ParticleLookAtStar[15];
    static private List<GameObject> ventTracker = new List<GameObject>();

    #region initialization
    void Awake() {
        bitStack = new Stack<OsyParticleManager.Bit>();

        Find.FindGameobjectInChildrenIfNull( gameObject, ref osyModel, "solidOsy" );
        Find.FindGameobjectInChildrenIfNull( gameObject, ref osyNuc, "OsyNucleus" );
        Find.ComponentIfNull<CapsuleCollider>( ref capCollider, gameObject );
        Find.ComponentIfNull<Rigidbody>( ref osyRigidbody, gameObject );
        Find.ComponentIfNull<AudioSource>( ref myAudioSource, gameObject );
        Find.ComponentIfNull<Transform>( ref myTransform, gameObject );
        myTransformStatic = myTransform;
        Find.ComponentIfNull<OsyParticleManager>( ref osyParticleManager, gameObject );
        if (Application.loadedLevelName == "LVL_TITLE") {
            Find.ComponentIfNull<MenuManager>( ref menuManager, "Menu" );
        }
        for (int i = 0; i < 10; i++) {
            particleScriptArray[i] = osyParticleArray[i].GetComponentInChildren<ParticleLookAtStar>();
        }

        if (cam == null) {
            cam = Camera.main;
        }
        if (UIcam == null && !QuickPlay.quickPlay) {
            UIcam = Global.UIcam.GetComponent<Camera>();
        }
    }

    void Start() {
        Initialize();

        // Debug code to draw connected and disconnected controllers at the start, 
        // and any change to the detected controllers.
        InputManager.OnDeviceAttached += inputDevice => {
            Debug.Log( "Attached: " + inputDevice.Name );
        };

        InputManager.OnDeviceDetached += inputDevice => {
            Debug.Log( "Detached: " + inputDevice.Name );
        };

        InputManager.OnActiveDeviceChanged += inputDevice => {
            Debug.Log( "Switched: " + inputDevice.Name );
        };
    }

    public void Initialize() {

        particleTarget = 3;

        Global.startPos = GameObject.FindWithTag( "Respawn" ).transform.position;

        // Geometry variables
        osyMaterial.color = new Color( 1, 1, 1);
        osyNormalColor = osyMaterial.color;
        pruneBone = osyModel; // This was originally Bip001 Prune Bone
        normalColliderRadius = capCollider.radius;
        normalScale = osyModel.transform.localScale.x;
        normScaleV3 = new Vector3( normalScale, normalScale, normalScale );
        osyDeathScaleLow = normalScale / 2f;
        osyDeathScaleLowWarning = (normalScale + osyDeathScaleLow) / 2f;
        osyDeathScaleHigh = normalScale * 2f;
        osyDeathScaleHighWarning = (normalScale + osyDeathScaleHigh) / 2f;

        normalMass = osyRigidbody.mass;

        //OSY trail
        boostColor = new Color( 209f / 255f, 93f / 255f, 2f / 255f );
        trailColor = Color.white;
        trailColor.a = 0f;
        trailAngle = Vector3.zero;

        ShowJoystick( false );

        ResetOsy();
    }
    #endregion

    #region update
    void Update() {

        touchCoords.x = -1; touchCoords.y = -1;
        moveDirection = Vector3.zero;
        moveToLocation = Vector3.zero; //create this varibale to hold world object location
        // Update boosting
        if (boosting) {
            if (Time.time > boostEndTime || Global.respawning) {
                EndBoost();
            }
        }
        if (!Global.respawning) {

            UseMouseInput();

            UseKeyboardOrControllerInput();


            if (touchCoords.x != -1 && touchCoords.y != -1) {
                TouchAndMouseToMoveDirection();
            }

            // Move the OSY if we have a direction to move it in.
            if (moveDirection != Vector3.zero) {
                MoveOsy();
            }

            // Scale the OSY towards its target size.
            if (!boosting) {
                ScaleOsy();
            }
        }
        else {
            ShowJoystick( false );
        }


        if (respawningOffset == true) {
            LateReset();
        }

        OsyTrail();
    }

    //Trail behind Osy
    private void OsyTrail() {
        //Trail behind Osy
        if (trail.activeInHierarchy) {
            trail.renderer.enabled = false;
            if (moving && moveDirection == Vector3.zero) {
                moving = false;
            }
            if (!moving && moveDirection != Vector3.zero) {
                moving = true;
            }
            if (moving) {

                //will not work with keyboard withouth this
                if (moveToLocation == Vector3.zero) {
                    moveToLocation.x = moveDirection.x * 1000;
                    moveToLocation.z = moveDirection.z * 1000;
                }
                trailAngle = moveToLocation - myTransform.position;
                trailCalulatedAngle = (Quaternion.LookRotation( trailAngle ).eulerAngles).y - 90;
                trailAngleDiff = trailCalulatedAngle - trail.transform.eulerAngles.y;
                trail.transform.RotateAround( myTransform.position, Vector3.up, trailAngleDiff );
            }
            else {

            }
        }
    }

    /// <summary>
    /// Used in tilt controls for recalibration
    /// </summary>
    public void ResetTiltCenter() {
        if (Input.acceleration != Vector3.zero) {
            currentTilt = Vector3.zero; // we want to tilt with respect to the tilt at the start. This fails if resetting Initialization.
            tiltCenter = Input.acceleration;
        }
    }

    /// <summary>
    /// Use Tilt to set movement direction
    /// </summary>
    private void UseTiltInput() {
        if (tiltCenter == Vector3.zero) {
            ResetTiltCenter();
        }
        if (tiltCenter == Vector3.zero) {
            GlobalUtils.DebugLogWarning( "Tilt center not set" );
            return;
        }

        if (Input.acceleration != Vector3.zero) {
            if (Global.recovering == true) {
                Global.recovering = false;
            }

            currentTilt = Vector3.Lerp( currentTilt, Input.acceleration - tiltCenter, .75f );

            moveDirection.x = -Mathf.Clamp( -1 * currentTilt.x * 5, -1, 1 );
            moveDirection.z = Mathf.Clamp( currentTilt.y * 5, -1, 1 );
        }
    }

    private void UseVirtualJoystickInput() {
        if (Input.touchCount > 0) {
            if (Global.recovering == true) {
                Global.recovering = false;
            }

            foreach (Touch touch in Input.touches) {
                if (touch.phase != TouchPhase.Canceled) {
                    if (touch.phase == TouchPhase.Began && virtualJoystickFingerID == -1) {
                        ray = UIcam.ScreenPointToRay( touch.position );
                        if (Physics.Raycast( ray, out hit )) {
                            //workaround for touchCount never reaching 0
                            // continue 'for' one iteration. skips the rest of this iteration
                            continue;
                        }

                        virtualJoystickFingerID = touch.fingerId;
                        virtualJoystickCenter = touch.position; // the finger's start position now becomes the joystick's center point
                    } else if (touch.fingerId == virtualJoystickFingerID) {
                        //joystick control finger is touching
                        if (touch.phase == TouchPhase.Ended) {
                            virtualJoystickFingerID = -1; // Joystick finger lift up event!!
                        } else {

                            moveDirection.x = Mathf.Clamp( (touch.position.x - virtualJoystickCenter.x) / 40f, -1f, 1f );
                            moveDirection.z = Mathf.Clamp( (touch.position.y - virtualJoystickCenter.y) / 40f, -1f, 1f );
                        }
                    }
                }
            }
        } else {
            virtualJoystickFingerID = -1;
        }
    }

    private void UseKeyboardOrControllerInput() {
        if (InputManager.ActiveDevice.MenuWasPressed) { //pause
            if (Application.loadedLevelName != "LVL_TITLE") {
                if (Global.paused) {
                    Global.UnPause();
                } else if (Global.playerCanPause) {
                    Global.Pause();
                }
            } else if (MenuManager.currentMenu != MenuManager.Menus.Start) {
                menuManager.MenuTransition( MenuManager.Menus.Start );
            }
        }
        // In the sign-in menu the letter keys type into its text boxes, and act as no game keys.
        bool typing = Application.loadedLevelName == "LVL_TITLE" && MenuManager.currentMenu == MenuManager.Menus.SABLELogin;
        // backout of menu
        if (Application.loadedLevelName == "LVL_TITLE") {
            if (InputManager.ActiveDevice.Action2.WasPressed && !typing) {
                menuManager.MenuTransition( MenuManager.Menus.Start );
            }
        }

        if (InputManager.ActiveDevice.Direction.X != 0) {
            moveDirection.x = InputManager.ActiveDevice.Direction.X;
        }
        if (InputManager.ActiveDevice.Direction.Y != 0) {
            moveDirection.z = InputManager.ActiveDevice.Direction.Y;
        }

        // Debug code related to changing how big OSY is.
        if (displayParticleAdderGUI && !typing) {
            if (InputManager.ActiveDevice.Action1.WasPressed) {
                ParticleAdd();
            }
            if (InputManager.ActiveDevice.Action2.WasPressed) {
                ParticleSub();
            }
        }

        // lockMouse handling
        if (InputManager.ActiveDevice.Name != "Keyboard") {
            //if mouse not moving...
            if (Input.GetAxis( "Mouse X" ) == 0 && Input.GetAxis( "Mouse Y" ) == 0) {
                mouseTimeout += Time.deltaTime;
            } else {
                mouseTimeout = 0;
            }
            if (mouseTimeout >= 3) {
                Screen.showCursor = false;
            } else {
                Screen.showCursor = true;
            }
        }
    }

    private void UseTouchScreenInput() {
        if (Input.touchCount > 0) {
            foreach (Touch touch in Input.touches) {
                if (touch.phase != TouchPhase.Canceled) {
                    if (touch.phase == TouchPhase.Began) {
                        ray = UIcam.ScreenPointToRay( touch.position );
                        if (Physics.Raycast( ray, out hit )) {
                            touchOrClickStartedOnButton = true;
                            touchButtonFingerID = touch.fingerId;
                            continue;
                        }
                    } else if (touch.fingerId == touchButtonFingerID) {
                        if (touch.phase == TouchPhase.Ended) {
                            touchOrClickStartedOnButton = false;
                            touchButtonFingerID = -1;
                        }
                        continue;
                    }

                    touchCoords.x = touch.position.x;
                    touchCoords.y = touch.position.y;
                }
            }
        }
    }

    private void UseMouseInput() {
        if (Input.GetMouseButtonDown( 0 )) {
            ray = UIcam.ScreenPointToRay( Input.mousePosition );
            if (Physics.Raycast( ray, out hit )) {
                touchOrClickStartedOnButton = true;
                return;
            }
        } else if (Input.GetMouseButtonUp( 0 )) {
            touchOrClickStartedOnButton = false;
        }

        if (touchOrClickStartedOnButton) {
            return;
        }

        if (Input.GetMouseButton( 0 ) || Input.GetMouseButtonDown( 0 )) {
            touchCoords.x = Input.mousePosition.x;
            touchCoords.y = Input.mousePosition.y;
        }
    }


    /// <summary>
    /// Increase or decrease the OSY's size based on the number of particles that are enabled and
    /// whether the player wants to increase or decrease the OSY's size
    /// </summary>
    private void ScaleOsy() {
        if (capCollider.isTrigger) {
            capCollider.isTrigger = false;
        }

        particlePercent = (float)(Controls.NumParticlesEnabled) / (float)(Controls.particleTarget);
        scaleGoal = normalScale * particlePercent;
        // matching scales, so scale x is the same as scale y
        currentScale = osyModel.transform.localScale.x;

        // OSY scale has reached the upper limit. OSY should be destroyed.
        if (currentScale > osyDeathScaleHigh) {
            myAudioSource.clip = OsyPop;
            myAudioSource.Play();
            OsyBurst();

            if (Global.inPureWater) {
                metricManager.OsyDied( "burst:pureWater", myTransform.position );
            } else {
                metricManager.OsyDied( "burst", myTransform.position );
            }
            return;
        } else if (currentScale < osyDeathScaleLow) {
            // OSY has been "destroyed" by growing smaller than the lower limit for its scale
            myAudioSource.clip = OsyTooSmall;
            myAudioSource.Play();
            OsySink();
            osyMaterial.color = Color.black;
            return;
        } else {
            // OSY inbetween that scales. Linear interpolate towards the goal.
            scaleDiff = scaleGoal - currentScale;

            if (Global.inPureWater) {
                scaleDiff = float.PositiveInfinity;
            }

            particleDiff = Mathf.Abs( particleTarget - NumParticlesEnabled );
            if (particleDiff == 0) {
                particleDiff = 3;
            }
            scaleFactor = Time.deltaTime * .05f * particleDiff;

            // OSY is too big. We need to shrink.
            if (scaleDiff < -0.1) {
                // correct the scale factor.
                scaleFactor = 1f - scaleFactor;
                currentScale = currentScale * scaleFactor;

                osyModel.transform.localScale = new Vector3( currentScale, currentScale, currentScale );
                capCollider.radius *= scaleFactor;
                if (calculateMass) {
                    massT = Mathf.Clamp01( (currentScale - normalScale) / (osyDeathScaleHigh - normalScale) );
                    osyRigidbody.mass = Mathf.Lerp( normalMass, maxMass, massT );
                }

                if (currentScale < normalScale) {
                    osyColorT = Mathf.Clamp01( (currentScale - osyDeathScaleLowWarning) / (osyDeathScaleLow - osyDeathScaleLowWarning) );
                } else {
                    osyColorT = Mathf.Clamp01( (currentScale - osyDeathScaleHighWarning) / (osyDeathScaleHigh - osyDeathScaleHighWarning) );
                }
                if (!respawningOffset) {
                    osyMaterial.color = Color.Lerp( osyNormalColor, Color.red, osyColorT );
                }
                if (osyColorT > 0) {
                    if (!playedWarning) {
                        playedWarning = true;
                        myAudioSource.clip = OsyDangerWarning;
                        myAudioSource.Play();
                    }

                } else {
                    playedWarning = false;
                }

            } else if (scaleDiff > 0.1) {
                // OSY is too small. We need to increase the size.
                scaleFactor = 1f + scaleFactor;
                currentScale = currentScale * scaleFactor;
                osyModel.transform.localScale = new Vector3( currentScale, currentScale, currentScale );

                capCollider.radius *= scaleFactor;
                if (calculateMass) {
                    massT = Mathf.Clamp01( (currentScale - normalScale) / (osyDeathScaleHigh - normalScale) );
                    osyRigidbody.mass = Mathf.Lerp( normalMass, maxMass, massT );
                }

                if (currentScale > normalScale) {
                    osyColorT = Mathf.Clamp01( (currentScale - osyDeathScaleHighWarning) / (osyDeathScaleHigh - osyDeathScaleHighWarning) );
                } else {
                    osyColorT = Mathf.Clamp01( (currentScale - osyDeathScaleLowWarning) / (osyDeathScaleLow - osyDeathScaleLowWarning) );
                }

                osyMaterial.color = Color.Lerp( osyNormalColor, Color.red, osyColorT );
                if (osyColorT > 0) {
                    if (!playedWarning) {
                        playedWarning = true;
                        myAudioSource.clip = OsyDangerWarning;
                        myAudioSource.Play();
                    }
                } else {
                    playedWarning = false;
                }
            } else {
                if (osyColorT> 0) {
                    osyMaterial.color = Color.Lerp( osyNormalColor, Color.red, osyColorT );
                }
            }
        }

        currentOsyRadius = normalOsyRadius * currentScale;
    }

    // Have the OSY move towards the location that the player tapped, dragged over, or clicked on
    public void TouchAndMouseToMoveDirection() {
        if (Global.recovering == true) {
            Global.recovering = false;
        }
        tempv3.x = touchCoords.x;
        tempv3.y = touchCoords.y;
        tempv3.z = cam.transform.position.y - myTransform.position.y;

        moveToLocation = cam.ScreenToWorldPoint( tempv3 );

        diffx = moveToLocation.x - myTransform.position.x;
        diffz = moveToLocation.z - myTransform.position.z;
        if (Mathf.Abs( diffx ) > Mathf.Abs( diffz )) {
            diffz = diffz / Mathf.Abs( diffx );
        } else if (Mathf.Abs( diffz ) > Mathf.Abs( diffx )) {
            diffx = diffx / Mathf.Abs( diffz );
        }

        // Ensure the x and z are between 1 and negative 1.
        diffx = Mathf.Clamp( diffx, -1, 1 );
        diffz = Mathf.Clamp( diffz, -1, 1 );

        moveDirection.x = diffx;
        moveDirection.z = diffz;
    }


    /// <summary>
    /// Scale the move direction by the current speed.
    /// </summary>
    public void MoveOsy() {
        if (boosting) {
            moveDirection *= boostSpeed;
        } else {
            moveDirection *= normalSpeed;
        }
    }
    public void FixedUpdate() {
        if (moveDirection != Vector3.zero) {
            rigidbody.MovePosition( rigidbody.position + 2 * moveDirection * Time.fixedDeltaTime ); // Move Osy to new position.

            if ((Time.realtimeSinceStartup - lastMoveLogTime) > 1) {
                lastMoveLogTime = Time.realtimeSinceStartup;
            }
        }
    }
    #endregion //update

    #region medthods
    // Disable all OSY particles.
    public void disableAllOsyParticles() {
        for (int i = 0; i < 15; i++) {
            particleScriptArray[i].Disable( true );
        }
        NumParticlesEnabled = 0;
    }

    /// <summary>
    /// Enable an additional OSY particle. This is used for resizing the OSY and pre-solvation
    /// </summary>
    public void ParticleAdd() {
        ParticleAdd( false );
    }

    /// <summary>
    /// Enable an additional OSY particle. This is used for resizing the OSY and pre-solvation
    /// </summary>
    /// <param name="preSolvate"> If false, this is just a normal new bit. If true, pre-solvate any new water molecules</param>
    public void ParticleAdd( bool preSolvate ) {

        if (NumParticlesEnabled < LevelManager.GetNumBitsOsyCanAdd()) {
            particleScriptArray[NumParticlesEnabled].Enable( preSolvate ); //enable next bit
            lastAddedBit = new OsyParticleManager.Bit( particleScriptArray[NumParticlesEnabled], particleScriptArray[NumParticlesEnabled].transform );
            bitStack.Push( lastAddedBit );
            if (!preSolvate) {
                osyParticleManager.AddUnsolvatedBit( lastAddedBit );
            } else {
                
                // pre solvated bits need to add three new water molecules that we want to presolvate around the bit
                for (int i = 0; i < 3; i++) {
                    osyParticleManager.AddWaterQuadAtRandomPosition();
                }
            }
            NumParticlesEnabled++;
        }
    }

    /// <summary>
    /// Disable an existing OSY particle. This is used for resizing the OSY.
    /// </summary>
    public void ParticleSub() {
        if (Controls.NumParticlesEnabled > 0) {
            Controls.NumParticlesEnabled--;
            if (bitStack.Count > 0) {
                osyParticleManager.RemoveBit( bitStack.Pop() );
            }
            particleScriptArray[NumParticlesEnabled].Disable( false ); // Disable the new script
        }
    }

    /// <summary>
    /// Begin the boost. Change OSY's color to reflect the boost, increase it's mass, and set boosting to true.
    /// </summary>
    public void StartBoost() {//initializes boost and handles OSY's color and mass.
        if (!Global.playedOxyVentSound) {
            Global.playedOxyVentSound = true;
            myAudioSource.clip = OxyVent;
            myAudioSource.Play();
        }
        boosting = true;
        osyRigidbody.mass = maxMass;
        osyMaterial.color = boostColor;
        boostEndTime = Time.time + boostTime;
    }

    /// <summary>
    /// End the boost. Change OSY's color, and set mass and boosting state back to normal.
    /// </summary>
    public void EndBoost() {//stops boost if end time is reached or respawning in triggered.
        GlobalUtils.DebugLog( "ending boost" );
        boosting = false;
        osyRigidbody.mass = normalMass;
        osyMaterial.color = osyNormalColor;
    }

    /// <summary>
    /// Play a sound when we hit the death crystal
    /// </summary>
    public void PlayDeathCrystalSound() {
        myAudioSource.clip = OsyHitDeathCrystal;
        myAudioSource.Play();
    }

    /// <summary>
    /// Play a sound when we hit a mobable glass block or crystal
    /// </summary>
    public void PlayMovableCrystalSound() { //  just play movableCrystal audio when hit
        if (!myAudioSource.isPlaying) {
            myAudioSource.clip = movableCrystal;
            myAudioSource.Play();
        }

    }
    /// <summary>
    /// Play a sound when we collected a star.
    /// </summary>
    public void PlayCoinCollectSound() {
        if (Global.starCount == 4) {
            myAudioSource.clip = collectedLastStar;
        } else {
            myAudioSource.clip = collectedStar;
        }
        myAudioSource.Play();
    }

    /// <summary>
    /// OSY sinks into the depth of no return. Make him go below the world and change his color.
    /// </summary>
    public void OsySink() { //changes Osy's material color when nucleus falls.
        GlobalUtils.DebugLog( "Osy Sinking" );
        osyMaterial.color = Color.black;

        // cleanup
        osyNuc.transform.localPosition = new Vector3( 0, 125, 0 );

        OsyDied();
        metricManager.OsyDied( "crenated", myTransform.position );
    }

    /// <summary>
    /// Play the Osy Burst. Go some way off the world for some time.
    /// </summary>
    public void OsyBurst() {//plays particle effect on burst
        trail.SetActive( false );
        popEmitter.emit = true;

        osyModel.transform.localPosition = new Vector3( 0, 125, 0 );
        osyNuc.transform.localPosition = new Vector3( 0, 125, 0 );

        OsyDied();
    }

    /// <summary>
    /// Play the death sequence for OSY, go some way off the world for some time.
    /// </summary>
    public void OsyDied() {//handles Osy drop outside of the world and reenters from the top of map  - Useful for dying but not stopping dead. for Burst or Sink (nucleus fall)  - 
        Global.respawning = true;
        Global.recovering = true;
        respawningOffset = true;
        Global.EnablePauseButton( false );
        Global.HideControls();

        Global.waterTiles.SetCohesionSeparation();

        StartCoroutine( DeathDelay() );
    }
    public IEnumerator DeathDelay() {
        yield return new WaitForSeconds( 2 );

        if (!Global.OsyDiedOnThisLevel) {
            Global.OsyDiedOnThisLevel = true;
        }

        // Reposition OSY's parts back to normal.
        osyModel.transform.localPosition = new Vector3( 0, 0, 0 );
        osyNuc.transform.localPosition = new Vector3( 0, 0, 0 );
        popEmitter.emit = false;
        trail.SetActive( true );

        Global.RespawnOsy();
    }

    public IEnumerator DisplayTutorialText( string thingToSay ) {

        Global.tutorialText.renderer.enabled = true;
        Global.blackTutorialTextBackground.renderer.enabled = true;

        Global.tutorialText.text = thingToSay;

        yield return new WaitForSeconds( Global.tutorialTime );

        Global.tutorialText.text = string.Empty;
        Global.tutorialText.renderer.enabled = false;
        Global.blackTutorialTextBackground.renderer.enabled = false;
    }

    public void ResetOsy() {
        osyColorT = 0f;
        capCollider.radius = normalColliderRadius;
        osyModel.transform.localScale = normScaleV3;


        pruneBone.transform.localScale = Vector3.one;
        currentOsyRadius = normalOsyRadius;
        Global.inPureWater = false;
        EndBoost();
        osyRigidbody.mass = normalMass;

        osyParticleManager.Reset();
        disableAllOsyParticles();
        ParticleAdd( true );
        ParticleAdd( true );
        ParticleAdd( true );
        osyParticleManager.SetCohesionSeparation();


        ventTracker.Clear();
    }

    public void LateReset() {
        osyMaterial.color = Color.black;
        counter += Time.deltaTime;
        if (counter > 2.0) {
            osyMaterial.color = osyNormalColor;
        }
        if (counter > 2.2) {
            particleTarget = 3;
            Global.respawning = false;
            osyMaterial.color = osyNormalColor;
            respawningOffset = false;
            counter = 0f;
        }
    }

    static public void VentTrackAdd( int newParticleTarget, GameObject vent ) {
        if (!Global.recovering && !ventTracker.Contains( vent )) {
            ventTracker.Add( vent );
            particleTarget = particleTarget + newParticleTarget;
            GlobalUtils.DebugLog( "ontrigger ENTER particle vent + to target" );
        }
    }
    static public void VentTrackRemove( int newParticleTarget, GameObject vent ) {
        if (!Global.recovering && ventTracker.Contains( vent )) {
            if ((particleTarget - newParticleTarget) > 0) {
                ventTracker.Remove( vent );
                particleTarget = particleTarget - newParticleTarget;
                GlobalUtils.DebugLog( "ontrigger EXIT particle vent - to target" );
            }
        }
    }

    private void ShowJoystick( bool show ) {
        if (show) {
            virtualJoystickMesh.SetActive( true );
            // convert touch center position to world position				
            virtualJoystickMesh.transform.position = Camera.main.ScreenToWorldPoint(
                    new Vector3( virtualJoystickCenter.x, virtualJoystickCenter.y, 1.0f ) );
        } else if (virtualJoystickMesh.activeInHierarchy) {
            virtualJoystickMesh.SetActive( false );
        }
    }


    #endregion
}
