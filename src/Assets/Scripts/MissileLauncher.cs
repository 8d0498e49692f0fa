/*
 * Lets the owning player fire missiles toward the mouse cursor, and catch or be knocked back by
 * missiles that hit it. A left click on the owner's side turns the cursor into a direction and
 * sends it to the server through LaunchMissile. The server spawns the missile there and applies
 * recoil. A collision with a tagged missile either merges the two bodies' momentum and returns
 * ammo, or trades a damped share of their relative velocity.
 */
using FishNet.CodeGenerating;
using FishNet.Object;
using FishNet.Object.Prediction;
using FishNet.Serializing;
using System.Collections.Generic;
using UnityEngine;

public class MissileLauncher : NetworkBehaviour
{
    
    public float initialSpeed = 10;
    /// <summary>
    /// Collisions at or below this relative speed count as a catch, and faster ones bounce.
    /// </summary>
    public float maxCatchVelocity = 10;
    public float bounce = .8f;
    public float distance = 1;
    public Rigidbody rigbod;
    public Missile missilePrfb;

    public List<Missile> missiles = new List<Missile>();
    
    
    //ammo allocation
    public bool countAmo = true;
    public int amo = 10;


    
    
    void Update()
    {
        //COrrect owner
        if (Input.GetMouseButtonDown(0) && IsOwner && (!countAmo || amo > 0))
        {
            // ScreenToWorldPoint reads the screen point's z as distance from the camera, so this
            // projects the cursor to the launcher's z distance.
            var zDist = transform.position.z - Camera.main.transform.position.z;
            //Get mouseposition
            var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * zDist);

            // This is left unnormalized because the server normalizes it, so only its direction
            // matters.
            var direction = mousePos - transform.position;
            
            LaunchMissile(direction);
            
        }
    }
    
    
    [ServerRpc]
    public void LaunchMissile(Vector3 direction)
    {
        // Ammo is checked again on the server, since the client check only gates the click.
        if (countAmo && amo <= 0) return;

        Missile missile = Instantiate(missilePrfb, transform.position + direction.normalized * distance, Quaternion.identity).GetComponent<Missile>();
        Spawn(missile.gameObject);

        var initVel = direction.normalized * initialSpeed;
        //make missile object that moves at launch speed
        missile.rigbod.velocity = rigbod.velocity + initVel;
        
        // Recoil conserves momentum. With initialSpeed 10, missile mass 1 and launcher mass 5, the
        // launcher loses 2 units of speed along the launch direction.
        rigbod.velocity -= initVel * missile.rigbod.mass / rigbod.mass;


        if(countAmo) amo--;
    }
    
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("missile"))
        {
            var missile = collision.gameObject.GetComponent<Missile>();
            if (missile)
            {
                if (collision.relativeVelocity.magnitude <= maxCatchVelocity) CatchMissile(missile);
                else
                {
                    HitByMissile(missile, collision);
                }
            }

           

        }
    }

    public void HitByMissile(Missile missile, Collision collision)
    {
        Bounce(missile.rigbod, rigbod, collision.relativeVelocity);
    }

    public void AccelerateMissile(Missile missile)
    {
    }

    public void CatchMissile(Missile missile)
    {
        ReconsileVelocities(missile.rigbod, rigbod);

        missile.DespawnSelf();


        if(countAmo) amo++;
    }
    
    public void Bounce(Rigidbody a, Rigidbody b, Vector3 relVel)
    {
        // Each body takes half the relative velocity, weighted by the other body's mass over its
        // own and damped by bounce.
        a.velocity -= relVel / 2 * b.mass / a.mass * bounce;
        b.velocity += relVel / 2 * a.mass / b.mass * bounce;
    }

    public void ReconsileVelocities(Rigidbody a, Rigidbody b)
    {
        // This mass-weighted mean velocity, given to both bodies, acts like a perfectly inelastic
        // collision. Masses 1 and 4 moving at 10 and 0 both end at 2.
        var mv = (a.mass * a.velocity + b.mass * b.velocity) / (a.mass + b.mass);
        
        a.velocity  = b.velocity = mv;
    }
}
