/*
 * Drives a four-wheeled Unity car from public throttle, steering, brake and handbrake values, and
 * lets UI handlers retune it while it runs. Each frame Update turns those inputs into steer, motor
 * and brake settings on four WheelColliders. It then copies each collider's world pose onto its
 * wheel mesh and aims the matching caliper mesh. The change_ and Change_ handlers parse text,
 * often in millimetres, and store it in fields or push it into colliders, springs, friction curves
 * or the Rigidbody. The geometry handlers then rebuild wheel positions, the box collider, the body
 * mesh and the centre of mass from the shared geometry fields.
 */
using UnityEngine;

public class car : MonoBehaviour
{
    public WheelCollider FR_wheel_collider;
    public WheelCollider FL_wheel_collider;
    public WheelCollider RR_wheel_collider;
    public WheelCollider RL_wheel_collider;
    public GameObject FR_wheel_mesh;
    public GameObject FL_wheel_mesh;
    public GameObject RR_wheel_mesh;
    public GameObject RL_wheel_mesh;
    public GameObject FR_caliper_mesh;
    public GameObject FL_caliper_mesh;
    public GameObject RR_caliper_mesh;
    public GameObject RL_caliper_mesh;
    /// <summary>
    /// Go reads FWD and RWD every frame, and change_transmission sets them. If both are false, no
    /// wheel gets motor torque.
    /// </summary>
    public bool FWD;
    public bool RWD;
    /// <summary>
    /// Full maxTorque is reached only at a throttling magnitude of 1, because Go squares the input
    /// before scaling.
    /// </summary>
    public float maxTorque = 500;//Nm
    /// <summary>
    /// Go applies maxBrake_FR to both front wheels and maxBrake_RR to both rear wheels.
    /// </summary>
    public float maxBrake_FR = 800;//Nm
    public float maxBrake_RR = 500;//Nm
    /// <summary>
    /// When the handbrake is on, this value replaces the rear wheels' foot-brake torque rather than
    /// adding to it.
    /// </summary>
    public float maxHandbrake = 1000;//Nm
    public float maxSteeringAngle = 30; //deg
    public bool is_handbrake;
    //public to be controlled by setup manager
    public float steering;
    //public to be controlled by setup manager
    public float braking;
    /// <summary>
    /// This is not clamped. Because Go squares it, an input of 2 gives 4 × maxTorque, so 2000 Nm at
    /// the default.
    /// </summary>
    public float throttling;

    public GameObject car_collider;
    public GameObject body_mesh;
    /// <summary>
    /// Helper object whose transform is moved four times per frame as the LookAt target for the
    /// calipers. Its own pose is overwritten each time.
    /// </summary>
    public GameObject caliper_target;

    private Transform target_transform;

    //Invariant geometry constrains (m)(default values are for ALFA ROMEO GIULIA Q4 2020)
    private float CG_height = 0.500f;//重心高さ
    private float ground_clearance = 0.250f;//最低地上高
    /// <summary>
    /// Front-axle share in percent. At 50 the centre of mass sits midway between the axles.
    /// </summary>
    private float weight_distribution = 50; //weight distribution of front axle(50% is fair?)
    private float wheelbase = 2.600f;
    private float front_track = 1.50f;
    private float rear_track = 1.5f;

    // Start is called before the first frame update
    void Start()
    {
        // Start must cache this before the first Set_wheel_meshes call uses it. Start does not
        // call move_wheel_colliders, so the wheels stay where the scene placed them until a
        // wheelbase or track change.
        target_transform = caliper_target.transform;
        resize_box_collider();
    }

    // Update is called once per frame
    void Update()
    {
        // Inputs go to the colliders first, and then the meshes read the colliders' poses in the
        // same frame.
        Go(throttling, steering, braking, is_handbrake);
        Set_wheel_meshes();
    }

    void Go(float accel, float steer, float brake, bool handbrake)
    {
        // The input is squared but keeps its sign, giving finer control near zero. For example,
        // 0.5 gives 0.25 × 500 = 125 Nm, and -0.5 gives -125 Nm.
        accel = Mathf.Sign(accel) * Mathf.Pow(Mathf.Abs(accel), 2) * maxTorque;//α乗バラメーターの作成
        // Only the front pair steers. For example, 0.5 gives 15° at the default 30°, and 3 clamps
        // to 30°.
        steer = Mathf.Clamp(steer, -1, 1) * maxSteeringAngle;
        brake = Mathf.Clamp(brake, 0.0f, 1.0f);
        float thisfrontbrake;
        float thisrearbrake;
        // This is a dead zone: 0.2 itself gives zero. A brake input of 0.5 gives 400 Nm on each
        // front wheel and 250 Nm on each rear wheel at the defaults.
        if (brake > 0.2f)
        {
            thisfrontbrake = Mathf.Clamp(brake, 0.0f, 1.0f) * maxBrake_FR;
            thisrearbrake = Mathf.Clamp(brake, 0.0f, 1.0f) * maxBrake_RR;
        }
        else
        {
            thisfrontbrake = 0;
            thisrearbrake = 0;
        }

        // Rear steerAngle is never written here, so the rear wheels keep whatever angle they
        // already had.
        FR_wheel_collider.steerAngle = steer;
        FL_wheel_collider.steerAngle = steer;
        // FWD and RWD are checked separately, so both true gives AWD. When a flag is cleared, that
        // axle's motorTorque is set to zero.
        if (FWD)
        {
            FR_wheel_collider.motorTorque = accel;
            FL_wheel_collider.motorTorque = accel;

        }
        else
        {
            FR_wheel_collider.motorTorque = 0;
            FL_wheel_collider.motorTorque = 0;
        }
        if (RWD)
        {
            RR_wheel_collider.motorTorque = accel;
            RL_wheel_collider.motorTorque = accel;
        }
        else
        {
            RR_wheel_collider.motorTorque = 0;
            RL_wheel_collider.motorTorque = 0;
        }

        // Brake torque is written every frame, so releasing the brake drops it back to zero on the
        // next update.
        FR_wheel_collider.brakeTorque = thisfrontbrake;
        FL_wheel_collider.brakeTorque = thisfrontbrake;
        RR_wheel_collider.brakeTorque = thisrearbrake;
        RL_wheel_collider.brakeTorque = thisrearbrake;


        // This comes after the foot-brake assignment, so it overrides only the rear pair. The
        // front wheels keep their foot-brake torque.
        if (handbrake)
        {
            RL_wheel_collider.brakeTorque = maxHandbrake;
            RR_wheel_collider.brakeTorque = maxHandbrake;
        }


    }

    void Set_wheel_meshes()
    {
        Quaternion quaternion;
        Vector3 vector3;

        // GetWorldPose gives the wheel centre after suspension travel, plus a rotation that
        // includes steering and wheel spin.
        FR_wheel_collider.GetWorldPose(out vector3, out quaternion);
        FR_wheel_mesh.transform.position = vector3;
        FR_wheel_mesh.transform.rotation = quaternion;
        //↑タイヤ本体の回転　↓　ブレーキキャリパーメッシュの回転
        FR_caliper_mesh.transform.position = vector3;
        // The target is placed one unit along the wheel mesh's right axis. Spin about that axle
        // leaves the axis unchanged, so the caliper follows steering only.
        target_transform.position = vector3 + FR_wheel_mesh.transform.right; //set target_transform to face filp side
        target_transform.rotation = FR_wheel_mesh.transform.rotation;
        // The collider's up vector keeps the caliper from rolling with the tyre. LookAt uses only
        // the target's position.
        FR_caliper_mesh.transform.LookAt(target_transform, FR_wheel_collider.transform.up);
        
        // The same steps repeat for each wheel with the one shared target transform. Each wheel's
        // LookAt must run before the target is moved for the next wheel.
        FL_wheel_collider.GetWorldPose(out vector3, out quaternion);
        FL_wheel_mesh.transform.position = vector3;
        FL_wheel_mesh.transform.rotation = quaternion;
        //↑タイヤ本体の回転　↓　ブレーキキャリパーメッシュの回転
        FL_caliper_mesh.transform.position = vector3;
        target_transform.position = vector3 + FL_wheel_mesh.transform.right; //set target_transform to face filp side
        target_transform.rotation = FL_wheel_mesh.transform.rotation;
        FL_caliper_mesh.transform.LookAt(target_transform, FL_wheel_collider.transform.up);

        RR_wheel_collider.GetWorldPose(out vector3, out quaternion);
        RR_wheel_mesh.transform.position = vector3;
        RR_wheel_mesh.transform.rotation = quaternion;
        RR_caliper_mesh.transform.position = vector3;
        target_transform.position = vector3 + RR_wheel_mesh.transform.right; //set target_transform to face filp side
        target_transform.rotation = RR_wheel_mesh.transform.rotation;
        RR_caliper_mesh.transform.LookAt(target_transform, RR_wheel_collider.transform.up);

        RL_wheel_collider.GetWorldPose(out vector3, out quaternion);
        RL_wheel_mesh.transform.position = vector3;
        RL_wheel_mesh.transform.rotation = quaternion;
        RL_caliper_mesh.transform.position = vector3;
        target_transform.position = vector3 + RL_wheel_mesh.transform.right; //set target_transform to face filp side
        target_transform.rotation = RL_wheel_mesh.transform.rotation;
        RL_caliper_mesh.transform.LookAt(target_transform, RL_wheel_collider.transform.up);
    }

    public void reset_position()
    {
        // The car is switched off so the downward ray cannot hit the car's own collider.
        car_collider.SetActive(false);//path disturbing.
        float floor_point = get_floor_point();
        car_collider.SetActive(true);
        // Velocity and angular velocity are cleared before the teleport so the car does not keep its
        // old motion.
        car_collider.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0); //reset velocity
        car_collider.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
        // With a floor hit at y = 0 and the default CG_height, the car is placed at y = 0.5 + 0.5
        // = 1.0 m above the world origin.
        car_collider.transform.position = new Vector3(0, CG_height + 0.500f + floor_point, 0);//move up car by CG_height+α(α==0.5)
        // Zero Euler angles clear pitch, roll and yaw together, so the car faces the world's
        // forward axis.
        car_collider.transform.eulerAngles = new Vector3(0, 0, 0);
    }
    private float get_floor_point()
    {
        RaycastHit hit_result;
        // The ray starts 100 m up at the origin and points straight down. Only the first hit is
        // examined.
        if (Physics.Raycast(new Ray(new Vector3(0, 100, 0), new Vector3(0, -200, 0)), out hit_result))
        {
            // A hit counts as the floor only if its object is named "ground". Anything else falls
            // back to 2.0.
            if(hit_result.collider.gameObject.name == "ground")
            {
                return hit_result.point.y;
                
            }
            else
            {
                Debug.Log("hit collider gameObject name not ground");
                // With the fallback of 2.0 and the default CG_height, reset_position places the
                // car at y = 3.0.
                return 2.0f;
            }
        }
        else
        {
            Debug.Log("no hit result");
            return 2.0f;
        }
    }

    //------setup manager
    public void change_RR_radius(string text)
    {
        float thisValue;
        // Each setup handler follows this pattern: text that fails to parse leaves every value
        // unchanged.
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue / 1000);
            // The input is in millimetres. For example, 330 gives a 0.33 m radius on both rear
            // colliders.
            RR_wheel_collider.radius = thisValue / 1000;
            RL_wheel_collider.radius = thisValue / 1000;
            // The mesh's y and z scale are set to the diameter, so 330 gives 0.66, while the x
            // (axle-direction) scale stays 1.
            Vector3 scale = new Vector3(1, 2 * thisValue / 1000, 2 * thisValue / 1000);
            RR_wheel_mesh.transform.localScale = scale;
            RL_wheel_mesh.transform.localScale = scale;
        }
    }
    public void change_FR_radius(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue / 1000);
            FR_wheel_collider.radius = thisValue / 1000;
            FL_wheel_collider.radius = thisValue / 1000;
            Vector3 scale = new Vector3(1, 2 * thisValue / 1000, 2 * thisValue / 1000);
            FR_wheel_mesh.transform.localScale = scale;
            FL_wheel_mesh.transform.localScale = scale;
        }
    }
    public void change_brake_force_FR(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            // Go reads this field every frame, so the new limit applies from the next update
            // without touching the colliders.
            maxBrake_FR = thisValue;
        }
    }
    public void change_brake_force_RR(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            maxBrake_RR = thisValue;
        }
    }

    public void change_handbrake_force(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            maxHandbrake = thisValue;
        }
    }
    public void change_steering_angle(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            maxSteeringAngle = thisValue;
        }
    }
    public void change_engine_torque(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            // maxTorque is read by Go on the next frame, like the brake and steering limits above.
            maxTorque = thisValue;
        }
    }

    //四輪分
    public void change_forward_extremum_slip(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            // WheelFrictionCurve is a struct and the property returns a copy. The whole curve is
            // therefore rebuilt from the front-right wheel's current values, with one field
            // replaced, and then assigned.
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = thisValue;
            new_fric.extremumValue = FR_wheel_collider.forwardFriction.extremumValue;
            new_fric.asymptoteSlip = FR_wheel_collider.forwardFriction.asymptoteSlip;
            new_fric.asymptoteValue = FR_wheel_collider.forwardFriction.asymptoteValue;
            new_fric.stiffness = FR_wheel_collider.forwardFriction.stiffness;
            // One curve built from the front-right wheel goes to all four wheels. Any different
            // forward curve on another wheel is replaced.
            FR_wheel_collider.forwardFriction = new_fric;
            FL_wheel_collider.forwardFriction = new_fric;
            RR_wheel_collider.forwardFriction = new_fric;
            RL_wheel_collider.forwardFriction = new_fric;
        }
    }
    public void change_forward_extremum_value(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = FR_wheel_collider.forwardFriction.extremumSlip;
            new_fric.extremumValue = thisValue;
            new_fric.asymptoteSlip = FR_wheel_collider.forwardFriction.asymptoteSlip;
            new_fric.asymptoteValue = FR_wheel_collider.forwardFriction.asymptoteValue;
            new_fric.stiffness = FR_wheel_collider.forwardFriction.stiffness;
            FR_wheel_collider.forwardFriction = new_fric;
            FL_wheel_collider.forwardFriction = new_fric;
            RR_wheel_collider.forwardFriction = new_fric;
            RL_wheel_collider.forwardFriction = new_fric;
        }
    }
    public void change_forward_asymptote_slip(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = FR_wheel_collider.forwardFriction.extremumSlip;
            new_fric.extremumValue = FR_wheel_collider.forwardFriction.extremumValue;
            new_fric.asymptoteSlip = thisValue;
            new_fric.asymptoteValue = FR_wheel_collider.forwardFriction.asymptoteValue;
            new_fric.stiffness = FR_wheel_collider.forwardFriction.stiffness;
            FR_wheel_collider.forwardFriction = new_fric;
            FL_wheel_collider.forwardFriction = new_fric;
            RR_wheel_collider.forwardFriction = new_fric;
            RL_wheel_collider.forwardFriction = new_fric;
        }
    }
    public void change_forward_asymptote_value(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = FR_wheel_collider.forwardFriction.extremumSlip;
            new_fric.extremumValue = FR_wheel_collider.forwardFriction.extremumValue;
            new_fric.asymptoteSlip = FR_wheel_collider.forwardFriction.asymptoteSlip;
            new_fric.asymptoteValue = thisValue;
            new_fric.stiffness = FR_wheel_collider.forwardFriction.stiffness;
            FR_wheel_collider.forwardFriction = new_fric;
            FL_wheel_collider.forwardFriction = new_fric;
            RR_wheel_collider.forwardFriction = new_fric;
            RL_wheel_collider.forwardFriction = new_fric;
        }
    }
    public void change_forward_stifness(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = FR_wheel_collider.forwardFriction.extremumSlip;
            new_fric.extremumValue = FR_wheel_collider.forwardFriction.extremumValue;
            new_fric.asymptoteSlip = FR_wheel_collider.forwardFriction.asymptoteSlip;
            new_fric.asymptoteValue = FR_wheel_collider.forwardFriction.asymptoteValue;
            new_fric.stiffness = thisValue;
            FR_wheel_collider.forwardFriction = new_fric;
            FL_wheel_collider.forwardFriction = new_fric;
            RR_wheel_collider.forwardFriction = new_fric;
            RL_wheel_collider.forwardFriction = new_fric;
        }
    }


    public void change_sideway_extremum_slip(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            // This is the same rebuild-and-assign pattern as the forward handlers, but for
            // sidewaysFriction, again taking the other fields from the front-right wheel.
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = thisValue;
            new_fric.extremumValue = FR_wheel_collider.sidewaysFriction.extremumValue;
            new_fric.asymptoteSlip = FR_wheel_collider.sidewaysFriction.asymptoteSlip;
            new_fric.asymptoteValue = FR_wheel_collider.sidewaysFriction.asymptoteValue;
            new_fric.stiffness = FR_wheel_collider.sidewaysFriction.stiffness;
            FR_wheel_collider.sidewaysFriction = new_fric;
            FL_wheel_collider.sidewaysFriction = new_fric;
            RR_wheel_collider.sidewaysFriction = new_fric;
            RL_wheel_collider.sidewaysFriction = new_fric;
        }
    }
    public void change_sideway_extremum_value(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = FR_wheel_collider.sidewaysFriction.extremumSlip;
            new_fric.extremumValue = thisValue;
            new_fric.asymptoteSlip = FR_wheel_collider.sidewaysFriction.asymptoteSlip;
            new_fric.asymptoteValue = FR_wheel_collider.sidewaysFriction.asymptoteValue;
            new_fric.stiffness = FR_wheel_collider.sidewaysFriction.stiffness;
            FR_wheel_collider.sidewaysFriction = new_fric;
            FL_wheel_collider.sidewaysFriction = new_fric;
            RR_wheel_collider.sidewaysFriction = new_fric;
            RL_wheel_collider.sidewaysFriction = new_fric;
        }
    }
    public void change_sideway_asymptote_slip(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = FR_wheel_collider.sidewaysFriction.extremumSlip;
            new_fric.extremumValue = FR_wheel_collider.sidewaysFriction.extremumValue;
            new_fric.asymptoteSlip = thisValue;
            new_fric.asymptoteValue = FR_wheel_collider.sidewaysFriction.asymptoteValue;
            new_fric.stiffness = FR_wheel_collider.sidewaysFriction.stiffness;
            FR_wheel_collider.sidewaysFriction = new_fric;
            FL_wheel_collider.sidewaysFriction = new_fric;
            RR_wheel_collider.sidewaysFriction = new_fric;
            RL_wheel_collider.sidewaysFriction = new_fric;
        }
    }
    public void change_sideway_asymptote_value(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = FR_wheel_collider.sidewaysFriction.extremumSlip;
            new_fric.extremumValue = FR_wheel_collider.sidewaysFriction.extremumValue;
            new_fric.asymptoteSlip = FR_wheel_collider.sidewaysFriction.asymptoteSlip;
            new_fric.asymptoteValue = thisValue;
            new_fric.stiffness = FR_wheel_collider.sidewaysFriction.stiffness;
            FR_wheel_collider.sidewaysFriction = new_fric;
            FL_wheel_collider.sidewaysFriction = new_fric;
            RR_wheel_collider.sidewaysFriction = new_fric;
            RL_wheel_collider.sidewaysFriction = new_fric;
        }
    }
    public void change_sideway_stifness(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            WheelFrictionCurve new_fric = new WheelFrictionCurve();
            new_fric.extremumSlip = FR_wheel_collider.sidewaysFriction.extremumSlip;
            new_fric.extremumValue = FR_wheel_collider.sidewaysFriction.extremumValue;
            new_fric.asymptoteSlip = FR_wheel_collider.sidewaysFriction.asymptoteSlip;
            new_fric.asymptoteValue = FR_wheel_collider.sidewaysFriction.asymptoteValue;
            new_fric.stiffness = thisValue;
            FR_wheel_collider.sidewaysFriction = new_fric;
            FL_wheel_collider.sidewaysFriction = new_fric;
            RR_wheel_collider.sidewaysFriction = new_fric;
            RL_wheel_collider.sidewaysFriction = new_fric;
        }
    }
    public void change_Weight(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            // Only the mass changes. The centre of mass stays where resize_box_collider last set
            // it.
            car_collider.GetComponent<Rigidbody>().mass = thisValue;
        }
    }
    public void change_suspension_travel_FR(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            // Millimetres to metres: 150 gives 0.15 m of travel on both front wheels.
            FR_wheel_collider.suspensionDistance = thisValue/1000;
            FL_wheel_collider.suspensionDistance = thisValue / 1000;
        }
    }
    public void change_suspension_travel_RR(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            RR_wheel_collider.suspensionDistance = thisValue / 1000;
            RL_wheel_collider.suspensionDistance = thisValue / 1000;
        }
    }

    public void change_spring_FR(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            // JointSpring is a struct, so it is rebuilt with the damper and target taken from the
            // front-right wheel and written to both front colliders.
            JointSpring spring_setting = new JointSpring();
            spring_setting.spring = thisValue;
            spring_setting.damper = FR_wheel_collider.suspensionSpring.damper;
            spring_setting.targetPosition = FR_wheel_collider.suspensionSpring.targetPosition;
            FR_wheel_collider.suspensionSpring = spring_setting;
            FL_wheel_collider.suspensionSpring = spring_setting;
        }
    }
    public void change_spring_RR(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            JointSpring spring_setting = new JointSpring();
            spring_setting.spring = thisValue;
            // The rear pair reads its damper and target from the rear-right wheel, independently
            // of the front springs.
            spring_setting.damper = RR_wheel_collider.suspensionSpring.damper;
            spring_setting.targetPosition = RR_wheel_collider.suspensionSpring.targetPosition;
            RR_wheel_collider.suspensionSpring = spring_setting;
            RL_wheel_collider.suspensionSpring = spring_setting;
        }
    }
    public void change_damper_FR(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            JointSpring spring_setting = new JointSpring();
            spring_setting.spring = FR_wheel_collider.suspensionSpring.spring;
            spring_setting.damper = thisValue;
            spring_setting.targetPosition = FR_wheel_collider.suspensionSpring.targetPosition;
            FR_wheel_collider.suspensionSpring = spring_setting;
            FL_wheel_collider.suspensionSpring = spring_setting;
        }
    }
    public void change_damper_RR(string text)
    {
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            Debug.Log(thisValue);
            JointSpring spring_setting = new JointSpring();
            spring_setting.spring = RR_wheel_collider.suspensionSpring.spring;
            spring_setting.damper = thisValue;
            spring_setting.targetPosition = RR_wheel_collider.suspensionSpring.targetPosition;
            RR_wheel_collider.suspensionSpring = spring_setting;
            RL_wheel_collider.suspensionSpring = spring_setting;
        }
    }
    public void change_transmission(int index)
    {
        Debug.Log(index);
        // The index mapping is 0 for all-wheel drive, 1 for rear-wheel drive, and any other value
        // for front-wheel drive.
        if (index == 0)
        {
            FWD = true;
            RWD = true;
        }
        else if (index == 1)
        {
            FWD = false;
            RWD = true;
        }
        else
        {
            FWD = true;
            RWD = false;
        }
    }
    public void Change_CG_height(string text)
    {
        
        Debug.Log(text);
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            // Millimetres to metres, then the box, body mesh and centre of mass are rebuilt from
            // the new height.
            CG_height = thisValue / 1000;
            resize_box_collider();
        }
    }
    public void Change_ground_clearance(string text)
    {

        Debug.Log(text);
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            ground_clearance = thisValue / 1000;
            resize_box_collider();
        }
    }

    public void Change_weight_distribution(float value)
    {
        Debug.Log(value);
        // The incoming value is the rear share. For example, 40 stores 60, and resize_box_collider
        // then puts the centre of mass 2.6 × 0.6 − 1.3 = 0.26 m toward the front axle, which
        // carries 60%.
        weight_distribution = 100-value;
        resize_box_collider();
    }
    public void Change_wheelbase(string text)
    {
        Debug.Log(text);
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            // Wheels are moved before the resize so both use the same new wheelbase. The box
            // length and centre-of-mass offset depend on it.
            wheelbase = thisValue / 1000;
            move_wheel_colliders();
            resize_box_collider();
        }
    }
    public void Change_front_track(string text)
    {
        Debug.Log(text);
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            front_track = thisValue/1000;
            move_wheel_colliders();
            resize_box_collider();
        }
    }
    public void Change_rear_track(string text)
    {
        Debug.Log(text);
        float thisValue;
        if (float.TryParse(text, out thisValue))
        {
            rear_track = thisValue/1000;
            move_wheel_colliders();
            resize_box_collider();
        }
    }
    private void move_wheel_colliders()
    {
        // The axles sit symmetrically about the local origin: front at z = +wheelbase/2 and rear
        // at −wheelbase/2. At the defaults the front wheels go to (±0.75, 0, 1.3).
        Vector3 wheel_locus_R = new Vector3(front_track/2, 0, wheelbase / 2);
        Vector3 wheel_locus_L = new Vector3(-front_track/2, 0, wheelbase / 2);
        Vector3 wheel_locus_RR = new Vector3(rear_track/2, 0, -wheelbase / 2);
        // Local y is always set to 0, so the wheel centres define the local reference plane that
        // resize_box_collider measures from.
        Vector3 wheel_locus_RL = new Vector3(-rear_track/2, 0, -wheelbase / 2);
        FR_wheel_collider.transform.localPosition = wheel_locus_R;
        FL_wheel_collider.transform.localPosition = wheel_locus_L;
        RR_wheel_collider.transform.localPosition = wheel_locus_RR;
        RL_wheel_collider.transform.localPosition = wheel_locus_RL;
    }
    private void resize_box_collider()
    {
        //get colloder component from inspector
        BoxCollider this_collider = car_collider.GetComponent<BoxCollider>();

        // CG_height is measured from the ground, so subtracting the front radius moves it to the
        // wheel-centre plane. The z offset comes from weight_distribution and is 0 at 50%.
        Vector3 center_of_mass_locus = new Vector3(this_collider.center.x,CG_height- FR_wheel_collider.radius, wheelbase * weight_distribution / 100 - wheelbase / 2);
        Vector3 boxcollider_center = new Vector3(this_collider.center.x,CG_height - FR_wheel_collider.radius , this_collider.center.z);
        // The width is the mean track minus 0.5 m: (1.5 + 1.5)/2 − 0.5 = 1.0 m at the defaults.
        float thick_of_boxcollider = (front_track + rear_track) / 2 - 0.5f;


        // The box is centred on the CG height and extends down to ground_clearance, so its height
        // is twice the gap: 2 × (0.5 − 0.25) = 0.5 m. CG_height must exceed ground_clearance for a
        // positive size.
        float height_of_box_colliders = 2 * (CG_height - ground_clearance);
        float length_of_box_collider = wheelbase;
        Vector3 box_collider_size = new Vector3(thick_of_boxcollider, height_of_box_colliders, length_of_box_collider);
        car_collider.GetComponent<BoxCollider>().size = box_collider_size;

        car_collider.GetComponent<BoxCollider>().center = boxcollider_center;
        car_collider.GetComponent<Rigidbody>().centerOfMass = center_of_mass_locus;
        // The body mesh copies the box's centre and size, so the visible body always matches the
        // collider.
        body_mesh.transform.localPosition = boxcollider_center;
        body_mesh.transform.localScale = box_collider_size;
    }
}
