/*
 * Drives a wheel-collider vehicle and ties its physics to the game rules: fuel, nitro, health,
 * timed immunity, drift and near-miss scoring, crash revives and end-of-run checks. In each
 * physics step, FixedUpdate first measures movement and drift in DoFakeRoll. It then derives front
 * and rear side-slip limits from torque and friction, and HandleWheels turns those limits and the
 * input into motor, brake, steer and sideways-friction settings per wheel. HandleWheels,
 * DoFakeRoll and HandleSkidmarks share the friction factors, slip torques and the ordinary-brake
 * flag across steps. Collision and trigger callbacks change GameManager state, UI, money and
 * achievement counters, and schedule timed effects through Invoke.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelCar : MonoBehaviour
{
    private const float c_maxTiltAngle = 8f;

    // ******* PRIVATE DATA
    
    private CarSounds                       m_sound;
    private WheelCollider[]                 m_wheels;
    private Transform                       m_body;
    private float                           m_speed;
    /// <summary>
    /// Current sideways grip of the front wheels. It ramps toward frontSlip each step and drops to
    /// fixed shares of m_maxRearSlip while the handbrake is held.
    /// </summary>
    private float                           m_frontSlipTorque;
    /// <summary>
    /// Current sideways grip of the rear wheels. HandleWheels sets it to 66% of the maximum during
    /// ordinary braking, and HandleSkidmarks treats a value under 70% as skidding.
    /// </summary>
    private float                           m_rearSlipTorque;
    /// <summary>
    /// Recounted from zero on every HandleWheels call, so it holds the number of grounded wheels
    /// from the latest physics step only.
    /// </summary>
    private int                             m_groundedWheelCount;
    /// <summary>
    /// Position at the end of the previous DoFakeRoll. The difference from it gives both the
    /// distance driven and the sideways tilt.
    /// </summary>
    private Vector3                         m_lastPos;
    private Vector3                         initRotation;
    private float                           m_distanceDriven;
    /// <summary>
    /// Written by HandleWheels only outside the handbrake-drift branch, so during a drift it keeps
    /// the value from the last non-drift step.
    /// </summary>
    private bool                            m_usesOrdinaryBrake;
    /// <summary>
    /// Recomputed every FixedUpdate as 1.5 × m_torque × m_rearFriction, e.g. 900 for torque 600 and
    /// friction 1.
    /// </summary>
    private float                           m_maxRearSlip;
    private GameObject                      m_skidmarksFront;
    private GameObject                      m_skidmarksBack;

    private bool isColliding;
    private bool isTooClose;

    public GameObject nitroTrail;
    /// <summary>
    /// Last non-ground object touched while not immune. OnTriggerExit uses it so that an object the
    /// car actually hit does not also count as a near miss.
    /// </summary>
    private GameObject collisionObj;
    /// <summary>
    /// Drift distance in metres, added up in DoFakeRoll while drifting. OnTriggerEnter compares it
    /// with GameManager's maxDriftDistance target.
    /// </summary>
    [HideInInspector]
    public float
        skidingDistace;
    /// <summary>
    /// Read through GameManager.gameMananger.myCar to suppress the near-miss pop-up while a drift
    /// is paying out coins.
    /// </summary>
    private bool isSkiding;

    // 0 - Onscreen controls
    // 1 - Accelerometer
    // 2 - Onscreen controls (flipped)
    public enum allCarControls
    {
        ONSCREEN,
        ACCELEROMETER,
        ONSCREENRIGHT,
    }

    // ******* PUBLIC DATA
    
    public allCarControls       currentCarControl;
    public ControlsGUI          m_controlsGui;
    public EasyFontTextMesh     m_speedText;
    public EasyFontTextMesh     m_distanceText;

    //DriftStart
    public bool                 m_allWheelDrive;
    public GameObject           m_skidmarkPrefab;
    public float
        maxSpeed = 25,
        maxFuel = 100,
        currentFuel = 100,
        fuelConsumptionRate = 1;
    public float
        maxNitro = 100,
        currentNitro = 100,
        nitroConsumptionRate = 1;
    public float
        steering,
        m_health = 100,
        m_torque = 600f,
        m_brakeTorque = 1800f,
        m_steerAngle = 20.0f,
        m_maxControlSpeed = 15.0f;
    public Vector3              m_centerOfMass = new Vector3(0.0f, 0.3f, 0.5f);
    public bool usingHandbrake,
        usingNormalBrake;
    public int nearMissCount;

    public float                m_frontFriction = 1.0f;
    public float                m_rearFriction = 1.0f;
    //Driftfinished

    // ******* PRIVATE DATA
    
    private bool                m_isControlledByPlayer = true;
    private float               m_maxHealth = 100;

    public bool bHasImmunity,
        bUsingNitro;
    public Shader
        shader1,
        shader2;
    public Renderer tempRenderer;
    private float nextTime;
    private bool isImmunityTransition;
    public ParticleSystem nitroParticles;

    /// <summary>
    /// Friction factor loaded in Start. DoFakeRoll writes it back into both friction fields
    /// whenever the car is not drifting.
    /// </summary>
    private float originalTireFriction;

    private int nextCoinsAtForDrive;
    public GameObject[]
        tailLights;
    /// <summary>
    /// Force per second applied along the car's forward axis while nitro is active. It is scaled by
    /// Time.deltaTime, so a 0.02 s step pushes with 200.
    /// </summary>
    public int nitroForce = 10000;
    /// <summary>
    /// Throttle value read by GetAcceleration. HandleWheels sets it to -2 during a handbrake drift,
    /// which GetAcceleration then clamps to -1.
    /// </summary>
    public float acceleration = 1;
    /// <summary>
    /// Drift-distance threshold for the next drift coin. It rises by 10 each time a coin is paid.
    /// </summary>
    private int nextCointAt;
    private bool canIncreaseDifficulty = true;
    // ******* PUBLIC METHODS
    private void Start ()
    {
        shader1 = Shader.Find("Self-Illumin/Specular");
        shader2 = Shader.Find("Mobile/Particles/Additive");
        // Immunity swaps this renderer's shader between shader1 and shader2, so an object with
        // this name must exist in the scene.
        tempRenderer = GameObject.Find("AutoRickshaw").GetComponent<Renderer>();

        //Retrieving Values
        originalTireFriction = PlayerPrefs.GetInt("Tires") / 100f;
        // The saved Durability value becomes the fuel capacity, and the tank starts full. The
        // saved Tires value above becomes a friction factor, so 100 gives 1.0.
        maxFuel = PlayerPrefs.GetInt("Durability");
        currentFuel = maxFuel;

        // FixedUpdate indexes entries 0 and 1, so at least two objects tagged Tail must exist.
        tailLights = GameObject.FindGameObjectsWithTag("Tail");
        
        // The inspector's starting health becomes the maximum, which ChangeHealth uses for
        // clamping and for the bar ratio.
        m_maxHealth = m_health;
        m_body = this.transform.Find("Mesh");
        m_wheels = this.gameObject.GetComponentsInChildren<WheelCollider>();
        m_sound = this.gameObject.GetComponentInChildren<CarSounds>();
        // The inspector offset is applied as the rigidbody's centre of mass, 0.3 up and 0.5
        // forward by default, which changes how easily the body tips.
        this.rigidbody.centerOfMass = m_centerOfMass;
        // Seeded here so the first DoFakeRoll measures no spurious distance from the world origin.
        m_lastPos = this.transform.position;
        initRotation = transform.localEulerAngles;

         
        // Two separate skid-mark objects are created only when a prefab is assigned.
        // HandleSkidmarks does nothing while either one is missing.
        if(null != m_skidmarkPrefab)
        {
            m_skidmarksFront = (GameObject)Instantiate(m_skidmarkPrefab);
            m_skidmarksBack = (GameObject)Instantiate(m_skidmarkPrefab);
        }
        UIManager.ui.nearMissLabel.text = "0";
        HideNearMiss();
        // Random mode burns fuel 1.5 times faster than the default rate of 1 per second.
        if (RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.random)
        {
            fuelConsumptionRate = 1.5f;
        }

        AdsCustom.ads.ShowBannerAd();


        if (RndLevelCreator.rnd.mode != RndLevelCreator.gameMode.random)
        {
            FlurryAndroid.logEvent("Start Level");
            Debug.Log("initializing levels");
        }
    }

    /// <summary>
    /// Physics step. The order matters: drift detection and friction restoring run first, the slip
    /// limits are derived from the updated friction, and then the wheels are driven.
    /// </summary>
    private void FixedUpdate()
    {
        // Runs before the slip computation so that friction reset after a drift takes effect in
        // this same step.
        DoFakeRoll();
        // In the Windows editor the keyboard axis overwrites steering each step. GetSteering still
        // adds the on-screen control value on top.
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            steering = Input.GetAxis("Horizontal");
        }

        // Nitro is re-armed every step the key is held. Each call also schedules its own stop 2
        // seconds later.
        if(Input.GetKey(KeyCode.W))
        {
            ConsumeNitro();
        }

        // The brake lights follow either brake flag and are switched every physics step.
        if (usingHandbrake || usingNormalBrake)
        {
            tailLights[0].SetActive(true);
            tailLights[1].SetActive(true);
        }
        else
        {
            tailLights[0].SetActive(false);
            tailLights[1].SetActive(false);
        }
        // While immune, every BoxCollider whose object carries a StreetObject marked deathObject
        // is disabled again each step, so newly spawned hazards are also passable. StopImmunity
        // re-enables them.
        if (bHasImmunity)
        {
            tempRenderer.material.shader = shader2;
            BoxCollider[] webcams = FindObjectsOfType<BoxCollider>();
            
            for (int i = 0; i < webcams.Length; i++) 
            {
                if (
                    webcams[i].gameObject.GetComponent<StreetObject>() != null 
                    && webcams[i].gameObject.GetComponent<StreetObject>().deathObject
                )
                {
                    webcams[i].enabled = false;
                }
            }
            // In random mode a car nearly stopped (under 1 m/s) after the first 7 seconds is
            // reset, so it cannot stay stuck while immunity keeps it alive.
            if (rigidbody.velocity.magnitude < 1 && Time.timeSinceLevelLoad > 7 && RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.random)
            {
                RndLevelCreator.rnd.ResetCar();
            }
        }
        else if(isImmunityTransition)
        {
            // nextTime starts at zero, so the first transition step flips the shader at once, and
            // later flips follow about every half second.
            if(Time.time > nextTime + 0.5f)
            {
                ImmunityTransition();
            }
            if (rigidbody.velocity.magnitude < 1 && Time.timeSinceLevelLoad > 7 && RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.random)
            {
                RndLevelCreator.rnd.ResetCar();
            }
            BoxCollider[] webcams = FindObjectsOfType<BoxCollider>();
            
            for (int i = 0; i < webcams.Length; i++) 
            {
                if (
                    webcams[i].gameObject.GetComponent<StreetObject>() != null 
                    && webcams[i].gameObject.GetComponent<StreetObject>().deathObject
                    )
                {
                    webcams[i].enabled = false;
                }
            }
        }
        else
        {
            // Outside immunity and the transition, the normal shader is restored each step.
            tempRenderer.material.shader = shader1;
        }
        // Fuel drains every step whether or not the car is moving.
        ConsumeFuel();

        //Handle the speed
        float prevSpeed = m_speed;
        // Speed in m/s from the rigidbody. The previous value is kept so a sharp drop can count as
        // impact damage.
        m_speed = this.rigidbody.velocity.magnitude;
        m_sound.SetSpeed(m_speed);

        //Check for damage from speed diff
        //Speed was going down
        if(prevSpeed - m_speed > 75.0f * Time.fixedDeltaTime)
        {
            // A loss of more than 75 m/s per second counts as damage. With a 0.02 s fixed step the
            // threshold is 1.5 m/s, and a 3 m/s drop costs 6 health.
            ChangeHealth((prevSpeed - m_speed) * -2.0f);
        }

        // Apply torque on wheels

        float wheelTraction = 1.0f;
        // Front grip limit, equal to 0.9 × m_torque × m_frontFriction. With torque 600 and
        // friction 1 that is 540, and drift friction 2 doubles it to 1080.
        float frontSlip = 0.1f * (m_torque * m_frontFriction) + 0.8f * wheelTraction * (m_torque * m_frontFriction);
        m_maxRearSlip = 0.5f * (m_torque * m_rearFriction) + wheelTraction * (m_torque * m_rearFriction);
        // Counts as forward when velocity points into the car's front half-space. A car standing
        // still also counts as forward because its normalized velocity is zero.
        bool isDrivingForward = Vector3.Dot(this.rigidbody.velocity.normalized, this.transform.forward) >= 0.0f;
        
        // True when either the public flag or the on-screen handbrake is active.
        bool isBraking = GetHandbrake();
        // Nitro force is added on top of the wheel torque and does not depend on the fuel level.
        if(bUsingNitro)
        {
            rigidbody.AddForce(transform.forward * nitroForce * Time.deltaTime);
        }
        if(isBraking)
        {
            // With the handbrake, grip is split 40/60 of the rear maximum: 360 and 540 for a
            // maximum of 900. Driving forward, the rear wheels get the lower share so the tail
            // slides out.
            float frontBreakSlip = m_maxRearSlip * 0.4f;
            float rearBreakSlip = m_maxRearSlip * 0.6f;
            // When reversing the shares swap, so the wheels at the back relative to the motion are
            // always the ones that lose grip.
            m_rearSlipTorque = (isDrivingForward ? frontBreakSlip : rearBreakSlip);
            m_frontSlipTorque = (isDrivingForward ? rearBreakSlip : frontBreakSlip);
        }
        else
        {
            //if normal acceleration
            if(m_rearSlipTorque < m_maxRearSlip * 0.9f)
            {
                // Without braking, the rear grip recovers by 1% of its maximum per step, 9 for a
                // maximum of 900. Once it reaches 90% it snaps to the full value.
                m_rearSlipTorque += m_maxRearSlip * 0.01f;
            }
            else
            {
                // Snapping to the maximum also caps a value above it, for example after friction
                // drops back from the drift value of 2.
                m_rearSlipTorque = m_maxRearSlip;
            }
            // The front grip recovers the same way, 5.4 per step toward 540, snapping once it
            // reaches 486.
            if(m_frontSlipTorque < frontSlip * 0.9f)
            {
                m_frontSlipTorque += frontSlip * 0.01f;
            }
            else
            {
                m_frontSlipTorque = frontSlip;
            }
        }

        // Handle turning and motor of wheels
        HandleWheels(isBraking, frontSlip, m_maxRearSlip, isDrivingForward);

        // HAX - update speed
        if((bool)m_speedText)
        {
            // m/s times 3.6 gives km/h, so 10 m/s shows as "36 kmh", truncated.
            m_speedText.Text = ((int)(m_speed * 3.6f)).ToString() + " kmh";
        }

        // HAX - update distance
        if((bool)m_distanceText)
        {
            m_distanceText.Text = ((int)m_distanceDriven).ToString() + " m";
        }
    }

    /// <summary>
    /// Swaps between the two shaders and restarts the half-second timer, which makes the car blink
    /// before immunity ends.
    /// </summary>
    void ImmunityTransition()
    {
        if(tempRenderer.material.shader == shader2)
        {
            tempRenderer.material.shader = shader1;
            nextTime = Time.time;
        }
        else
        {
            nextTime = Time.time;
            tempRenderer.material.shader = shader2;
        }
    }

    private void LateUpdate()
    {
        // Pressing R zeroes only the roll angle and keeps pitch and yaw, which rights a car lying
        // on its side.
        if(m_isControlledByPlayer && Input.GetKey(KeyCode.R))
        {
            Vector3 forward = this.transform.rotation.eulerAngles;
            forward.z = 0;
            this.transform.rotation = Quaternion.Euler(forward);
        }

        //DriftStart
        HandleSkidmarks();
        //Driftfinished
    }

    /// <summary>
    /// Runs at the start of every physics step. It adds up travel and drift distance, pays drift
    /// coins, restores friction after a drift, and tilts the body mesh sideways to fake body roll.
    /// </summary>
    private void DoFakeRoll()
    {
        //Track the distance driven
        Vector3 diff = this.transform.position - m_lastPos;
        // Adds the full 3D movement since the last step, including vertical movement, to both this
        // run's total and the shared total.
        m_distanceDriven += diff.magnitude;
        GameConstants.totalDistanceCovered += diff.magnitude;

        //DriftStart
        if (usingHandbrake && this.rigidbody.velocity.magnitude > 5 && Mathf.Abs(steering) > 0.5f)
        {
            // Drift distance grows only while the handbrake is held above 5 m/s with the steering
            // field beyond ±0.5.
            skidingDistace += diff.magnitude;
            GameConstants.totalDriftDistance += diff.magnitude;
            UIManager.ui.DriftPopUP(true);
            // Pays at most one coin per step. With the threshold starting at zero, the first coin
            // comes on the first drift movement, then each further 10 m.
            if(skidingDistace > nextCointAt)
            {
                GameManager.gameMananger.money++;
                nextCointAt += 10;
                isSkiding = true;
            }
        }
        else
        {
            // Undoes the drift friction of 2 set in HandleWheels, so normal grip returns on the
            // first step without a drift.
            m_frontFriction = originalTireFriction;
            m_rearFriction = originalTireFriction;
            // Each non-drift step schedules another hide 5 seconds later, so the pop-up disappears
            // 5 seconds after drifting stops.
            Invoke("HideDriftPopUp", 5f);
            isSkiding = false;
        }

        //DriftFinsihed

        //Sidefriction should check velocity vector against side vector
        //friction must increase with velocity
        diff.y = 0;
        // The horizontal diff computed just above feeds the tilt; the stored position is the full
        // current one.
        m_lastPos = this.transform.position;

        if(Vector3.zero != diff)
        {
            // Tilt grows with the square of the step length over deltaTime and with how much of
            // the motion is leftward. For 0.1 m of pure sideways motion in 0.02 s: 10 × 0.01 /
            // 0.02 = 5 degrees.
            float speedFactor = (10.0f * diff.sqrMagnitude / (Time.deltaTime)) * Vector3.Dot(-this.transform.right, diff.normalized);
            // Limits the body roll to ±8 degrees however fast the car slides.
            speedFactor = Mathf.Clamp(speedFactor, -8.0f, 8.0f);
            m_body.localRotation = Quaternion.Euler(new Vector3(0,0,speedFactor));//<-- this moves body the "wrong way"
        }
        else
        {
            // No horizontal movement leaves the body upright.
            m_body.localRotation = Quaternion.Euler(new Vector3(0,0,0));
        }
    }

    void HideDriftPopUp()
    {
        UIManager.ui.DriftPopUP(false);
    }

    /// <summary>
    /// Handles hits only while the game is in the InGame state. A Death-tagged object or a fixed
    /// deadly street object either uses a revive or ends the run; any strong impact counts toward
    /// collision stats.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if(GameManager.gameMananger.currentGameState != GameManager.allGameStates.InGame)
        {
            return;
        }
        // Levels the body mesh on impact so the faked roll does not carry into a revive.
        m_body.localRotation = Quaternion.Euler(new Vector3(0,0,0));
        // Two separate checks can each end the run: a "Death" tag and a StreetObject deathObject
        // without a rigidbody. The second needs the InGame state too, so one hit matching both
        // counts one revive.
        if(col.gameObject.tag == "Death")
        {
            // The banner is hidden as soon as the car touches a Death object, before the revive
            // count is checked.
            AdsCustom.ads.HideBannerAd();
            if(GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame)
            {
                // Endless mode uses one shared revive counter. Once it passes EndlessReviveCount,
                // the loss is logged and the counter is reset for the next run.
                if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.random)
                {
                    UIManager.ui.endlessReviveUsed++;
                    if(UIManager.ui.endlessReviveUsed <= GameConstants.constants.EndlessReviveCount)
                    {
                        GameManager.gameMananger.currentGameState = GameManager.allGameStates.Revive;
                        EnergySystem.energy.pop = EnergySystem.currentPopUp.revive;
                    }
                    else
                    {
                        // Records the crash reason, the saved car id and the current money with
                        // the endless-mode loss event.
                        Dictionary<string, string> myParam = new Dictionary<string, string>();
                        myParam.Add("Reason To Lose - ", "Crash");
                        myParam.Add("Auto used ",
                                    PlayerPrefs.GetInt("Current Car").ToString());
                        myParam.Add("Coins issued ",
                                    GameManager.gameMananger.money.ToString());
                        FlurryAndroid.logEvent("Endless - Lose Level ",
                                               myParam);
                        GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameLose;
                        UIManager.ui.endlessReviveUsed = 0;
                    }
                }
                else
                {
                    int maxRevivesForLevel = 3;
                    UIManager.ui.missionReviveUsed++;
                    // The revive limit comes from the level table at the saved Level index, so
                    // that index must be within levelDynamics.
                    maxRevivesForLevel = GameConstants.constants
                                                      .levelDynamics[PlayerPrefs.GetInt("Level")].revivePerLevel;
                    if(UIManager.ui.missionReviveUsed <= maxRevivesForLevel)
                    {
                        steering = 0;
                        rigidbody.angularVelocity = Vector3.zero;
                        // A revive moves the car to the second-to-last piece in m_level and stops
                        // its spin, so the level needs at least two pieces.
                        transform.position = RndLevelCreator
                            .rnd
                            .m_level[RndLevelCreator.rnd.m_level.Length - 2]
                            .transform.position;
                        transform.eulerAngles = RndLevelCreator.rnd
                                                               .m_level[
                                                                            RndLevelCreator.rnd.m_level.Length - 2
                                                                        ].transform.eulerAngles;
                        GameManager.gameMananger.currentGameState = GameManager.allGameStates.Revive;
                        EnergySystem.energy.pop = EnergySystem.currentPopUp.revive;
                    }
                    else
                    {
                        // With no revives left, the counter is reset and the end screen is reached
                        // through the GameWin state showing crashedSprite.
                        UIManager.ui.missionReviveUsed = 0;
                        UIManager.ui.gameCompleteImage.sprite = UIManager.ui.crashedSprite;
                        GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameWin;
                        // Run duration in whole seconds, with the first 5 seconds after load not
                        // counted.
                        int timeToRace = (int)(Time.timeSinceLevelLoad - 5);
                        Dictionary<string, string> myParam = new Dictionary<string, string>();
                        myParam.Add("Reason To Lose - ", "Crash");
                        myParam.Add("Auto used ",
                                    PlayerPrefs.GetInt("Current Car").ToString());
                        myParam.Add("Coins issued ",
                                    GameManager.gameMananger.money.ToString());
                        myParam.Add("Duration ",
                                    timeToRace.ToString());
                        FlurryAndroid.logEvent("Challenge - Lose Level " + (PlayerPrefs.GetInt("Level") + 1).ToString(),
                                               myParam);
                    }
                }
            }
        }

        // The crash threshold is compared with the squared relative speed, so 10 means about 3.16
        // m/s.
        float minSqrCrashMagnitude = 10f;
        // Only deadly street objects without a rigidbody end the run here; deadly objects that
        // have one count just as ordinary impacts.
        if(
            GameManager.gameMananger.currentGameState == GameManager.allGameStates.InGame
            && col.gameObject.GetComponent<StreetObject>() != null 
            && col.gameObject.GetComponent<StreetObject>().deathObject
            && col.gameObject.rigidbody == null
        )
        {
            AdsCustom.ads.HideBannerAd();
            print("game over");
            if(RndLevelCreator.rnd.mode == RndLevelCreator.gameMode.random)
            {
                UIManager.ui.endlessReviveUsed++;
                if(UIManager.ui.endlessReviveUsed <= GameConstants.constants.EndlessReviveCount)
                {
                    GameManager.gameMananger.currentGameState = GameManager.allGameStates.Revive;
                    EnergySystem.energy.pop = EnergySystem.currentPopUp.revive;
                }
                else
                {
                    Dictionary<string, string> myParam = new Dictionary<string, string>();
                    myParam.Add("Reason To Lose - ", "Crash");
                    myParam.Add("Auto used ",
                                PlayerPrefs.GetInt("Current Car").ToString());
                    myParam.Add("Coins issued ",
                                GameManager.gameMananger.money.ToString());
                    FlurryAndroid.logEvent("Endless - Lose Level ",
                                           myParam);
                    GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameLose;
                    UIManager.ui.endlessReviveUsed = 0;
                }
            }
            else
            {
                // Mission revives follow the same limit and relocation as the Death-tag path
                // above.
                int maxRevivesForLevel = 3;
                UIManager.ui.missionReviveUsed++;
                maxRevivesForLevel = GameConstants.constants
                                                  .levelDynamics[PlayerPrefs.GetInt("Level")].revivePerLevel;
                if(UIManager.ui.missionReviveUsed <= maxRevivesForLevel)
                {
                    steering = 0;
                    rigidbody.angularVelocity = Vector3.zero;
                    transform.position = RndLevelCreator
                        .rnd
                        .m_level[RndLevelCreator.rnd.m_level.Length - 2]
                        .transform.position;
                    transform.eulerAngles = RndLevelCreator.rnd
                                                           .m_level[
                                                                        RndLevelCreator.rnd.m_level.Length - 2
                                                                    ].transform.eulerAngles;
                    GameManager.gameMananger.currentGameState = GameManager.allGameStates.Revive;
                    EnergySystem.energy.pop = EnergySystem.currentPopUp.revive;
                }
                else
                {
                    int timeToRace = (int)(Time.timeSinceLevelLoad - 5);
                    Dictionary<string, string> myParam = new Dictionary<string, string>();
                    myParam.Add("Reason To Lose - ", "Crash");
                    myParam.Add("Auto used ",
                                PlayerPrefs.GetInt("Current Car").ToString());
                    myParam.Add("Coins issued ",
                                GameManager.gameMananger.money.ToString());
                    myParam.Add("Duration ",
                                timeToRace.ToString());
                    FlurryAndroid.logEvent("Challenge - Lose Level " + (PlayerPrefs.GetInt("Level") + 1).ToString(),
                                           myParam);
                    UIManager.ui.missionReviveUsed = 0;
                    UIManager.ui.gameCompleteImage.sprite = UIManager.ui.crashedSprite;
                    GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameWin;
                }
            }
            print("collision");
        }
        // Any non-ground contact marks the car as colliding, which stops OnTriggerStay from
        // flagging it as too close.
        if(col.gameObject.tag != "Ground")
        {
            isColliding = true;
        }
        // A hit above the threshold counts as a collision and clears the mission-completed flag.
        if(col.relativeVelocity.sqrMagnitude > minSqrCrashMagnitude)
        {
            GameConstants.totalCollisions++;
            // Once the lifetime collision count reaches 100, the Roadrage achievement is unlocked
            // and saved on this and every later crash.
            if(GameConstants.totalCollisions >= 100)
            {
                GameConstants.constants.UnlockAchievements("Roadrage");
                GameConstants.constants.SaveAchievements();
            }
            // Damage scales the squared speed above the threshold by 0.001. A 20 m/s impact gives
            // (400 − 10) × 0.001 = 0.39.
            float damage = col.relativeVelocity.sqrMagnitude - minSqrCrashMagnitude;
            damage *= 0.001f;
            m_sound.SetCrashSound(true);
            float volume = Mathf.Clamp01(1.5f - Mathf.Clamp01(damage));
            UIManager.ui.bMissionCompleted = false;
        }
    }
    
    /// <summary>
    /// While immune, contacts are ignored, so collisionObj is not updated and a passed object can
    /// still count as a near miss.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        if(bHasImmunity)
        {
            return;
        }
        if(col.gameObject.tag != "Ground")
        {
            isColliding = true;
            collisionObj = col.gameObject;
        }
    }
    
    void OnCollisionExit(Collision col)
    {
    }

    /// <summary>
    /// Ten seconds of immunity: full immunity for 6 seconds, then the blinking transition until
    /// StopImmunity at 10.
    /// </summary>
    public void UseImmunity()
    {
        bHasImmunity = true;
        Invoke("StopImmunity", 10);
        Invoke("StartTransition", 6);
    }
    
    /// <summary>
    /// Shorter variant: 1 second of full immunity, then blinking until StopImmunity at 5 seconds.
    /// </summary>
    public void UseImmunityLimit()
    {
        bHasImmunity = true;
        Invoke("StopImmunity", 5);
        Invoke("StartTransition", 1);
    }

    /// <summary>
    /// Ends both immunity phases and re-enables the deadly street colliders that FixedUpdate had
    /// disabled.
    /// </summary>
    void StopImmunity()
    {
        bHasImmunity = false;
        isImmunityTransition = false;
        BoxCollider[] webcams = FindObjectsOfType<BoxCollider>();
        
        for (int i = 0; i < webcams.Length; i++) {
            if (
                    webcams [i].gameObject.GetComponent<StreetObject>() != null 
                    && webcams [i].gameObject.GetComponent<StreetObject>().deathObject
                )
            {
                webcams [i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Clears full immunity but keeps the deadly colliders disabled, because the transition branch
    /// of FixedUpdate keeps turning them off.
    /// </summary>
    void StartTransition()
    {
        bHasImmunity = false;
        isImmunityTransition = true;
    }

    //DriftStart
    private void HandleSkidmarks()
    {
        // Runs in LateUpdate and places the skid-mark objects. It reads the slip torques and the
        // ordinary-brake flag that the last physics step left.
        if(null != m_skidmarksFront && null != m_skidmarksBack)
        {
            // Offset along the car's forward axis: rear marks go 1.2 behind the car's origin and
            // front marks 1.6 ahead of it.
            float yPos = 1.4f;
            bool isSkiding = false;

            // Uses the raw steering field rather than GetSteering, so on-screen steering alone
            // does not start skid marks.
            if (usingHandbrake && Mathf.Abs(steering) > 0.5f)
            {
                // Rear marks are laid only while rear grip is below 70% of its maximum, e.g. under
                // 630 of 900. This also sets the isSkiding field that near-miss scoring reads.
                if(m_rearSlipTorque < m_maxRearSlip * 0.7f)
                {
                    m_skidmarksBack.transform.position = transform.position - transform.forward*(yPos - 0.2f);
                    m_skidmarksBack.transform.rotation = transform.rotation;
                    isSkiding = true;
                    this.isSkiding = true;
                }
                else
                {
                    this.isSkiding = false;
                }

                // Front marks depend on m_usesOrdinaryBrake, which is not rewritten during a drift
                // step.
                if(m_usesOrdinaryBrake)
                {
                    m_skidmarksFront.transform.position = transform.position + transform.forward * (yPos + 0.2f);
                    m_skidmarksFront.transform.rotation = transform.rotation;
                }
                // The tire sound follows the drift input even when no mark is laid.
                m_sound.SetTireSound(true);
            }
            else
            {
                this.isSkiding = false;
                m_sound.SetTireSound(false);
            }
        }
    }
    //Driftfinished


    private void HandleWheels(bool isBraking, float maxFrontSlip, float maxRearSlip, bool isDrivingForward)
    {
        // Sets torque, brakes, steering and sideways friction on each wheel. It picks between a
        // handbrake drift, driving, reversing and ordinary braking, and identifies wheels by
        // object name.
        bool isFrontWheel = false;
        float steer = GetSteering();

        m_groundedWheelCount = 0;
        foreach(WheelCollider wheel in m_wheels)
        {
            //DriftStart
            m_groundedWheelCount += (wheel.isGrounded) ? 1 : 0;

            // Only wheels named tire_fl or tire_fr count as front wheels for steering, braking
            // split and grip.
            isFrontWheel = ("tire_fl" == wheel.gameObject.name || "tire_fr" == wheel.gameObject.name);

            // A drift needs the handbrake flag and combined steering beyond ±0.5.
            if (usingHandbrake && Mathf.Abs(steer) > 0.5f)
            {
                // In a drift only the rear wheels brake: 1080 when driving forward and 720 when
                // reversing, for a brake torque of 1800.
                wheel.brakeTorque = ((isFrontWheel) ? 0 : ((isDrivingForward) ? (m_brakeTorque *
                                                                                  0.6f) : (m_brakeTorque *
                                                                                           0.4f)));
                // Drift friction doubles both grip limits on the next step, until DoFakeRoll
                // restores them.
                m_frontFriction = 2;
                m_rearFriction = 2;
                // Keeps a little drive (200) during the drift and sets the throttle to -2, which
                // GetAcceleration clamps to -1.
                wheel.motorTorque = 200f;
                acceleration = -2f;
            }
            else
            {
                //DriftFinished
                float braking = GetAcceleration() * m_torque;
                // Ordinary braking means the throttle sign opposes the direction of travel, such
                // as -1 while driving forward or +1 while reversing.
                m_usesOrdinaryBrake = (braking > 0 && !isDrivingForward || braking < 0 && isDrivingForward);
                if(!m_usesOrdinaryBrake)
                {
                    wheel.brakeTorque = 0;
                    if(isDrivingForward)
                    {
                        //rear (-1) <==> front (+1) collapse bar, shifts torque between the two rear wheels, 
                        //changes the car handling from understeer to oversteer sharply, more than normal
                        float leftWheelVal = braking * 0.5f + Mathf.Clamp((steer + 0.5f)*braking, 0, braking);
                        // Torque is shifted between the sides by steering. With 600: steer 0 gives
                        // 600 per side, and steer 0.5 gives 900 left and 300 right.
                        float rightWheelVal = braking * 0.5f + Mathf.Clamp((steer*-1 + 0.5f)*braking, 0, braking);
                        // All-wheel drive halves each side's value across its front and rear
                        // wheels.
                        if(m_allWheelDrive)
                        {
                            if("tire_rr" == wheel.gameObject.name ||
                                "tire_fr" == wheel.gameObject.name)
                            {
                                wheel.motorTorque = rightWheelVal * 0.5f;
                            }
                            else
                            {
                                wheel.motorTorque = leftWheelVal * 0.5f; 
                            }
                        }
                        else if("tire_rr" == wheel.gameObject.name)
                        {
                            // Rear-wheel drive powers only tire_rr and tire_rl by their side
                            // values. Any other wheel name, the front ones included, gets a fixed
                            // 1000.
                            wheel.motorTorque = rightWheelVal;
                        }
                        else if("tire_rl" == wheel.gameObject.name)
                        {
                            wheel.motorTorque = leftWheelVal;
                        }
                        else
                        {
                            wheel.motorTorque = 1000;
                        }
                    }
                    else
                    {
                        // Reversing drives only the rear wheels, with the full value.
                        wheel.motorTorque = (isFrontWheel) ? 0 : braking;
                    }
                    //Driftfinished
                }
                else
                {
                    // Brake strength adds a 0.1 bias against the motion, so full brake forward
                    // gives |(-1 - 0.1) × 1800| = 1980.
                    braking = Mathf.Abs((GetAcceleration() + (isDrivingForward ? -0.1f : 0.1f))*m_brakeTorque);
                    // The brake is split 40/60 front to rear: 792 and 1188 for 1980.
                    wheel.brakeTorque = (isFrontWheel) ? (braking*0.4f) : (braking*0.6f);
                    wheel.motorTorque = 0;
                    // Ordinary braking cuts rear grip to 66% of the maximum. The recovery ramp in
                    // FixedUpdate then restores it step by step.
                    m_rearSlipTorque = maxRearSlip * 0.66f;
                }
            }

            // friction, set
            WheelFrictionCurve sideways = wheel.sidewaysFriction;
            // The friction curve is a copy, so it must be written back to the wheel at the end for
            // the change to apply.
            if(isFrontWheel)
            {
                // Steering reaches up to ±m_steerAngle degrees, ±20 by default, on the front
                // wheels only.
                wheel.steerAngle = steer * m_steerAngle;
                // Peak side grip is the current slip torque, and grip past the slip peak falls to
                // half of it.
                sideways.extremumValue = m_frontSlipTorque;
                sideways.asymptoteValue = m_frontSlipTorque*0.5f;
            }
            else
            {
                sideways.extremumValue = m_rearSlipTorque;
                sideways.asymptoteValue = m_rearSlipTorque*0.5f;
            }
            wheel.sidewaysFriction = sideways;
        }
    }

    /// <summary>
    /// Adds the field value and the on-screen control, then clamps, so 0.8 plus 0.5 gives 1.
    /// </summary>
    public float GetSteering()
    {
        return Mathf.Clamp(steering + m_controlsGui.GetSteering(), -1.0f, 1.0f);
    }
    
    public bool IsNormalBraking()
    {
        return m_controlsGui.GetBrake();
    }
    
    ///////////////////////////////////////////////////
    public void ChangeHealth(float a_change)
    {
        // Health stays within 0 and the starting maximum, so healing never exceeds it.
        m_health = Mathf.Clamp(m_health + a_change, 0.0f, m_maxHealth);
        // The bar is searched for on each change and updated only when one exists, as a fraction
        // of the maximum.
        HpbarGUI bar = (HpbarGUI)FindObjectOfType(typeof(HpbarGUI));
        if((bool)bar)
        {
            bar.SetHp(m_health/m_maxHealth);
        }
        // Health below 0.1 removes player control; the check is repeated on later damage, but
        // TakeControl acts only on a change.
        if(0.1f > m_health)
        {
            TakeControl(false);
        }
    }

    //DriftStart
    private void ConsumeFuel()
    {
        // Fuel drains only while positive, so the last step can leave it slightly below zero, e.g.
        // 0.01 − 0.02 = -0.01.
        if(currentFuel > 0)
        {
            currentFuel -= fuelConsumptionRate * Time.deltaTime;
        }
    }

    private void ShowFuel()
    {
        print(currentFuel);
    }

    /// <summary>
    /// Starts the nitro force and particles for 2 seconds. A repeated call schedules another stop
    /// without cancelling the earlier one.
    /// </summary>
    public void ConsumeNitro()
    {
        bUsingNitro = true;
        nitroParticles.enableEmission = true;
        Invoke("StopNitro", 2);
    }

    void StopNitro()
    {
        bUsingNitro = false;
        nitroParticles.enableEmission = false;
    }

    /// <summary>
    /// Adds fuel but caps it at maxFuel.
    /// </summary>
    public void RefillFuel(float refillAmount)
    {
        currentFuel += refillAmount;
        if(currentFuel > maxFuel)
        {
            currentFuel = maxFuel;
        }
    }

    /// <summary>
    /// Adds to the nitro value kept by UIManager, not to this object's currentNitro, and sets no
    /// cap here.
    /// </summary>
    public void RefillNitro(float refillAmount)
    {
        UIManager.ui.currentNitro += refillAmount;
    }
    //Driftfinished
    
    float GetAcceleration()
    {
        //DriftStart
        float acc = 0;
        // Below maxSpeed the brake gives -1 and any throttle above -0.1 becomes full throttle 1.
        // At or above maxSpeed, a -0.1 drag is returned.
        if(m_speed < maxSpeed)
        {
            // The 3D brake button brakes as UIManager.NormalBrakeOn does.
            acc = m_controlsGui.GetBrake() ? -1 : acceleration;
            // This makes the throttle all-or-nothing: values such as 0.3 or 0 both become 1.
            if(-0.1f < acc)
            {
                acc = 1;
            }
            return Mathf.Clamp(acc, -1.0f, 1.0f);
        }
        //DriftFinished
        return -0.1f;
    }
    
    /// <summary>
    /// Either handbrake source is enough.
    /// </summary>
    bool GetHandbrake()
    {
        return usingHandbrake || m_controlsGui.GetHandBrake();
    }
    ///////////////////////////////////////////////////
    public void TakeControl(bool a_takeit)
    {
        // Acts only when the control state actually changes, so repeated calls with the same value
        // do nothing.
        if(m_isControlledByPlayer != a_takeit)
        {
            if(false == a_takeit)
            {
                // Losing control cuts motor torque on every wheel. Drag is set to 0 in both
                // branches.
                this.rigidbody.drag = 0;
                foreach(WheelCollider wheel in m_wheels)
                {
                    wheel.motorTorque = 0;
                }
            }
            else
            {
                this.rigidbody.drag = 0;
            }
            m_isControlledByPlayer = a_takeit;
        }
    }
    
    /// <summary>
    /// Distance driven in this run, in metres, as summed by DoFakeRoll.
    /// </summary>
    public float GetDistanceDriven()
    {
        return m_distanceDriven;
    }

    // When the mission is finished.
    public void OnTriggerEnter(Collider other)
    {
        // The Finish trigger wins the mission directly, without checking the drift or near-miss
        // targets.
        if (other.gameObject.tag == "Finish")
        {
            print("finish");
            GameManager.gameMananger.currentGameState = GameManager.allGameStates.GameWin;
            UIManager.ui.bMissionCompleted = true;
            
        }
        else
        {
            // Every other trigger the car enters re-checks the mission targets, logs any unmet
            // one, and updates achievements and readyToWin.
            if (skidingDistace < GameManager.gameMananger.maxDriftDistance)
            {
                // Duration in whole seconds, with the first 5 seconds after load not counted.
                int timeToRace = (int)(Time.timeSinceLevelLoad - 5);
                Dictionary<string, string> myParam = new Dictionary<string, string>();
                myParam.Add("Reason To Lose - ", "Failed to drift");
                myParam.Add("Duration ",
                            timeToRace.ToString());
                FlurryAndroid.logEvent("Challenge - Lose Level " + (PlayerPrefs.GetInt("Level") + 1).ToString(),
                                       myParam);
            }
            // A separate loss event is logged for missing the near-miss target, so one entry can
            // log two events.
            if (nearMissCount < GameManager.gameMananger.maxNearMiss)
            {
                int timeToRace = (int)(Time.timeSinceLevelLoad - 5);
                Dictionary<string, string> myParam = new Dictionary<string, string>();
                myParam.Add("Reason To Lose - ", "Failed to Near miss");
                myParam.Add("Duration ",
                            timeToRace.ToString());
                FlurryAndroid.logEvent("Challenge - Lose Level " + (PlayerPrefs.GetInt("Level") + 1).ToString(),
                                       myParam);
            }

            // Each chain unlocks only its highest reached tier on a given entry, e.g. 1200 m
            // unlocks Amateur but not Novice.
            if(GameConstants.constants != null)
            {
                if(m_distanceDriven > 5000)
                {
                    GameConstants.constants.UnlockAchievements("Master");
                }
                else if(m_distanceDriven > 1000)
                {
                    GameConstants.constants.UnlockAchievements("Amateur");
                }
                else if(m_distanceDriven > 500)
                {
                    GameConstants.constants.UnlockAchievements("Novice");
                }
                // Uses the lifetime distance, so the tier can be reached across many runs.
                if(GameConstants.totalDistanceCovered > 50000)
                {
                    GameConstants.constants.UnlockAchievements("Veteran");
                }
                else if(GameConstants.totalDistanceCovered > 10000)
                {
                    GameConstants.constants.UnlockAchievements("Professional");
                }
                // Drift tiers use the lifetime drift distance in metres: over 25 and over 50.
                if(GameConstants.totalDriftDistance > 50)
                {
                    GameConstants.constants.UnlockAchievements("Drift King");
                }
                else if(GameConstants.totalDriftDistance > 25)
                {
                    GameConstants.constants.UnlockAchievements("Stuntman");
                }
                if(GameConstants.totalNearMisses > 100)
                {
                    GameConstants.constants.UnlockAchievements("Daredevil");
                }
                else if(GameConstants.totalNearMisses > 50)
                {
                    GameConstants.constants.UnlockAchievements("Madcap");
                }
            }

            // Both targets must be met for readyToWin to be set. The value is recomputed on each
            // trigger entry.
            if (skidingDistace >= GameManager.gameMananger.maxDriftDistance 
                && nearMissCount >= GameManager.gameMananger.maxNearMiss)
            {
                UIManager.ui.readyToWin = true;
            }
            else
            {
                UIManager.ui.readyToWin = false;
            }
        }
    }

    /// <summary>
    /// Marks the car as too close while inside a trigger, unless a non-ground contact has marked it
    /// as colliding.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if(!isColliding)
        {
            isTooClose = true;
        }
    }

    /// <summary>
    /// A near miss needs more than 10 m/s on leaving the trigger, an object other than the last one
    /// hit, an object not named Collider, and no PickupTrigger.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if(this.rigidbody.velocity.magnitude > 10 && collisionObj != other.gameObject && other.gameObject.name != "Collider")
        {
            if(other.gameObject.GetComponent<PickupTrigger>() == null)
            {
                // Each near miss pays 10 money and raises the run and lifetime counters.
                GameManager.gameMananger.money += 10;
                nearMissCount++;
                GameConstants.totalNearMisses++;
                UIManager.ui.nearMissLabel.text = nearMissCount.ToString();
                // Reads isSkiding from the car registered in GameManager, so the pop-up stays
                // hidden while a drift is paying out.
                if(!GameManager.gameMananger.myCar.isSkiding)
                {
                    UIManager.ui.NearMissPopUP(true);
                }
                // The pop-up hides 1.5 seconds after each near miss.
                Invoke("HideNearMiss", 1.5f);
            }
            // These reset only when the speed and object checks above pass.
            isTooClose = false;
            collisionObj = null;
        }
    }
    
    void HideNearMiss()
    {
        UIManager.ui.NearMissPopUP(false);
    }
}
