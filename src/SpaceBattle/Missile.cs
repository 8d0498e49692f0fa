/*
 * Steers a homing rigidbody toward the nearest MissileTarget on a wrapping map. Every copy steers
 * locally each physics step; the server then pushes its position and velocity to the other clients
 * and despawns the missile once lifeClock reaches lifeTime. Nothing runs until RepeatObject.center
 * exists, because wrapping needs its mapSize.
 */
using UnityEngine;
using FishNet.Object;

public class Missile : NetworkBehaviour
{
    public Transform targetObj;
    public Rigidbody rigbod;


    public bool seakTargets = true;
    public float speed = 1f;
    public float dampner = 1;

    public bool hasLifeTime = true;
    public float lifeTime = 3;
    private float lifeClock = 0;

    private void FixedUpdate()
    {
        if (!RepeatObject.center) return;  
        if (seakTargets)
        {
            targetObj = FindTarget(out var closestDirection);
            if (targetObj)
            {
                var velDif = -rigbod.velocity;
                var targetPhys = targetObj.GetComponent<Rigidbody>();
                if (targetPhys)
                {
                    velDif += targetPhys.velocity;
                }

                // velDif is target minus missile velocity, so dampner pulls toward matching the
                // target's motion, while speed pushes along the unnormalized offset, whose pull
                // grows with distance.
                rigbod.velocity += closestDirection * speed + velDif * dampner;
            }
        }
        if (IsServer)
        {
            Sync(transform.position, rigbod.velocity);
            if (hasLifeTime)
            {
                lifeClock += Time.fixedDeltaTime;
                if (lifeClock >= lifeTime)
                {
                    DespawnSelf();
                }
            }
        }
    }

    [ObserversRpc(ExcludeServer = true)]
    public void Sync(Vector3 newPos, Vector3 newVelocity)
    {
        transform.position = newPos;
        rigbod.velocity = newVelocity;
    }

    public Transform FindTarget(out Vector3 closestDirection)
    {
        float dist = float.PositiveInfinity;
        Transform result = null;
        closestDirection = Vector3.zero;

        foreach(var potential in MissileTarget.allTargets)
        {
            var difRaw = potential.position - transform.position;
            var difMod = RepeatObject.GetRepeatPos(difRaw, RepeatObject.center.mapSize);
            // Closeness uses difMod plus the raw offset, so wrapping shapes which target is
            // picked; with no targets the result stays null.
            var dif = difMod + potential.position - transform.position;
            if(dif.magnitude < dist)
            {
                dist = dif.magnitude;
                result = potential;
                closestDirection = dif;
            }
        }

        return result;
    }
    [Server]
    public void DespawnSelf()
    {
        Despawn(gameObject);
    }
}
