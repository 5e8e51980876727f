/*
 * Implements the vehicle's movement states as objects that share one SUVStatePattern and swap its
 * currentState. NormalState moves to SuperState once the controller's speed exceeds 100 and starts
 * the speed particles. SuperState returns once the speed drops below 100 and clears speedTime.
 * AirBorn steers the body from device tilt, and on landing it pays a bonus, plays effects and
 * hands control back to the car controller.
 */
using UnityEngine;

public interface ISuveState
{
    void UpdateState();
    void ToNormalState();
    void ToSuperState();
    void ToAirBorn();    
}

public class AirBorn : ISuveState
{
    SUVStatePattern SuvState;
    float h;
    float v;
    public AirBorn(SUVStatePattern statePattern , float hori)
    {
        this.SuvState = statePattern;
        this.h = hori;
    }

    public void UpdateState()
    {
        // Forward/back tilt drives rotation about x and sideways tilt drives rotation about y; a
        // horizontal tilt of 0.5 gives a y angular velocity of 0.5 × 0.3 × 10 = 1.5 radians per
        // second.
        Vector3 TiltValue = new Vector3(SuvState.vertiTiltValue, SuvState.horiTiltValue, 0f) * 0.3f;
        SuvState.CarRigidbody.angularVelocity = TiltValue * 10f;
        if (SuvState.grounded)
        {
            ToNormalState();
        }
    }


    public void ToNormalState()
    {
        // Adds a landing bonus of 50 to the value GetEarning returns and stores the sum under
        // Earning.
        int currentEarning = RCCCarChange.Instance.GetEarning();
        currentEarning += 50;
        PlayerPrefs.SetInt("Earning", currentEarning);
       
        // Effect 0 plays half a unit below and one unit ahead of the car, and effect 2 plays at
        // the car itself.
        EffectsManager.Instance.PlayEffect(0, SuvState.transform.position + (-Vector3.up*0.5f + SuvState.transform.forward));
        EffectsManager.Instance.PlayEffect(2, SuvState.transform.position);

        SuvState.carControl.enabled = true;
        SuvState.currentState = SuvState.normalState;
        SuvState.speedParticle.Stop();
    }

    public void ToSuperState()
    {

    }

    public void ToAirBorn()
    {        
    }
}

public class NormalState : ISuveState
{
    SUVStatePattern SuvState;
    public NormalState(SUVStatePattern statePattern)
    {
        this.SuvState = statePattern;
    }
    public void UpdateState()
    {
        if (SuvState.carControl.speed > 100f)
        {
            ToSuperState();
        }
    }

    public void ToNormalState()
    {
    }

    public void ToSuperState()
    {
        // Stopping first makes the particles restart from the beginning if they were already
        // playing.
        if(SuvState.speedParticle.isPlaying) { SuvState.speedParticle.Stop(); }
        SuvState.speedParticle.Play();
        SuvState.currentState = SuvState.superState;
    }

    public void ToAirBorn()
    {
        SuvState.speedParticle.Stop();
        SuvState.currentState = SuvState.airBorn;
    }
}

public class SuperState : ISuveState
{
    SUVStatePattern SuvState;
    public SuperState(SUVStatePattern statePattern)
    {
        this.SuvState = statePattern;
    }
    public void UpdateState()
    {
        if(SuvState.carControl.speed < 100f)
        {
            ToNormalState();
        }
    }

    public void ToNormalState()
    {
        SuvState.speedTime = 0;
        SuvState.currentState = SuvState.normalState;
        SuvState.speedParticle.Stop();
    }

    public void ToSuperState()
    {
    }

    public void ToAirBorn()
    {
        SuvState.speedParticle.Stop();
        SuvState.currentState = SuvState.airBorn;
    }

    void GroundCheck()
    {
        Ray ray = new Ray(SuvState.transform.position, -Vector3.up);
        RaycastHit hit;
        // Casts 10 units straight down against the ground layers. With no hit, the car controller
        // is disabled, angular drag is zeroed and the state switches to airborne.
        if (Physics.Raycast(ray, out hit, 10 , SuvState.groundMask))
        {
            Debug.DrawRay(SuvState.transform.position, -Vector3.up, Color.blue);
        }
        else
        {
            SuvState.carControl.enabled = false;
            SuvState.CarRigidbody.angularDrag = 0;
            SuvState.currentState.ToAirBorn();
        }
    }
}
