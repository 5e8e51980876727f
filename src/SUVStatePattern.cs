/*
 * Tracks one spawned vehicle's mission counters and runs its movement state machine. Awake hooks
 * the manager's drift slider so each change of its value calls UpdateDriftCount. Start builds the
 * three state objects and picks the per-frame counter update for the level's mission type. Each
 * Update moves the snowfall over the car, runs that counter update, reads device tilt, adds drift
 * to the slider and lets the current state decide transitions. Ground contact comes from
 * collisions with objects on the Ground layer.
 */
using UnityEngine;

//multi mission vehicle
public class SUVStatePattern : MonoBehaviour
{
    public delegate void MultiConditionDelegate();

    public bool grounded;
    [HideInInspector]
    public Rigidbody CarRigidbody;
    [HideInInspector]
    public RCCCarControllerV2 carControl;

    public ParticleSystem speedParticle;

    #region missions variables
    [HideInInspector]
    public float driftValue;
    private UnityEngine.UI.Slider DriftSlider;
    [HideInInspector]
    public int groundMask;

    [HideInInspector]
    public int driftCount;
    public float distanceTraveled;
    [HideInInspector]
    public float airTime;
    [HideInInspector]
    public float speedTime;
    [HideInInspector]
    public int distructionCount;
    [HideInInspector]
    public int missionInfo;
    #endregion

    //for changing the camera,
    [HideInInspector]
    public RCCCarCamera cam;

    [HideInInspector]
    public float defaultDistanceCam;

    public ISuveState currentState;
    public NormalState normalState;
    public SuperState superState;
    public AirBorn airBorn;
    public float horiTiltValue;
    public float vertiTiltValue;
    private Transform snowFallTransform;
    private Vector3 lastPos;

    MultiConditionDelegate myConditionDelegate;

    private void Awake()
    {
        carControl = GetComponent<RCCCarControllerV2>();
        CarRigidbody = GetComponent<Rigidbody>();
       
        // GameManager.Instance is already set here, because the manager assigns it before
        // instantiating the car.
        DriftSlider = GameManager.Instance.DrifSlider;

        // Only value changes fire this listener, so assigning the slider in Update triggers
        // UpdateDriftCount whenever driftValue moved.
        DriftSlider.onValueChanged.AddListener(((float a) =>
        {
            UpdateDriftCount();
        }));
    }

    private void OnEnable()
    {
        cam = FindObjectOfType<RCCCarCamera>();
        defaultDistanceCam = GetComponent<RCCCarCameraConfig>().distance;
    }

    private void Start()
    {
        distanceTraveled = 0;
        lastPos = this.transform.position;
        driftValue = 0;
        snowFallTransform = GameManager.Instance.Snowfall;
        groundMask = LayerMask.GetMask("Ground");
        //setup the state pattern
        normalState = new NormalState(this);
        superState = new SuperState(this);
        airBorn = new AirBorn(this, horiTiltValue);
        // The states are created in Start, so currentState and the condition delegate exist only
        // from the first Update on.
        currentState = normalState;
        grounded = true;
        SetupConditionUpdate();
    }

    private void Update()
    {
        UpdateSnowfallPosition();
        // This delegate is invoked without a check, so SetupConditionUpdate must have matched the
        // mission type in Start.
        myConditionDelegate();
        horiTiltValue = Input.acceleration.x;
        vertiTiltValue = Input.acceleration.z;
        // Grows while the car slides, by its sideways speed.
        driftValue += Mathf.Abs(Vector3.Dot(CarRigidbody.velocity, transform.right)) * Time.deltaTime;
        DriftSlider.value = driftValue;
        currentState.UpdateState();
    }

    void SetupConditionUpdate()
    {
        // missionInfo holds each counter's value at setup time only; later Updates do not refresh
        // it.
        switch ((GameManager.MissionType)LevelInfo.levelType)
        {
            case GameManager.MissionType.Travel:
                myConditionDelegate = UpdateDistanceTraveled;
                missionInfo = (int)distanceTraveled;
                break;
            case GameManager.MissionType.Drift:
                myConditionDelegate = UpdateDistanceTraveled;
                missionInfo = driftCount;
                break;
            case GameManager.MissionType.Air:
                myConditionDelegate = UpdateAirTime;
                missionInfo = (int)airTime;
                break;
            case GameManager.MissionType.Speed:
                myConditionDelegate = UpdateSpeedTime;
                missionInfo = (int)speedTime;
                break;
            case GameManager.MissionType.Distruct:
                myConditionDelegate = UpdateAirTime;
                missionInfo = distructionCount;
                break;
        }
    }

    void UpdateSnowfallPosition()
    {
        snowFallTransform.position = new Vector3(transform.position.x, snowFallTransform.position.y, transform.position.z);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Shifting 1 by the collided object's layer gives that layer's bit, and a non-zero AND
        // means the layer is in groundMask.
        if ((groundMask & (1 << collision.gameObject.layer)) != 0)
        {
            grounded = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if ((groundMask & (1 << collision.gameObject.layer)) != 0)
        {
            grounded = false;
        }
    }

    public void UpdateDriftCount()
    {
        // Each time driftValue reaches 99, one drift is counted and the meter restarts at 2. At a
        // steady sideways speed of 5 per second, going from 2 to 99 takes about 19.4 seconds.
        if (driftValue >= 99)
        {
            driftCount++;
            Debug.Log(driftCount);
            driftValue = 2;
        }
        // When the meter is below 1 and drifts are banked, one drift is taken back and the meter
        // is set to 96.
        if(driftValue < 1 && driftCount > 0)
        {
            driftCount --;
            driftValue = 96;
        }
        // DriftCountText is assigned in GameManager.Start, after this component's Awake, so it is
        // ready by the time Update changes the slider.
        GameManager.Instance.DriftCountText.text = driftCount.ToString();

    }

    public void UpdateDistructionCount()
    {
        distructionCount++;
    }

    void UpdateDistanceTraveled()
    {
        if (grounded) 
        {
            // lastPos stays put while airborne, so on landing the whole jump's displacement is
            // added in one step.
            float dist = Vector3.Distance(lastPos, transform.position);
            distanceTraveled += dist;
            lastPos = this.transform.position;
        }
    }

    void UpdateAirTime()
    {
        if (!grounded)
        {
            airTime += Time.deltaTime;
        }
    }

    void UpdateSpeedTime()
    {
        // Speed time grows only in the super state, and SuperState.ToNormalState zeroes it, so it
        // measures the current unbroken spell above speed 100.
        if(currentState == superState)
        {
            speedTime += Time.deltaTime ;
            Debug.Log((int)speedTime);
        }
    }
}
