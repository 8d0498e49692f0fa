/*
 * Lets the owning player grab a nearby Grabbable with the mouse and drag it with equal and
 * opposite spring forces between this body and the target's rigidbody. On the owner, Update reads
 * the mouse button, picks the closest target and computes the hand point. It pushes the target,
 * mouse delta and offset to the server through ServerRpcs into SyncVars, and other clients rebuild
 * the hand point from those values. FixedUpdate turns the gap between mouse point and hand into
 * force each physics step, while Connect and Disconnect keep grab callbacks and rigidbody sync in
 * step.
 */
using FishNet.Object;
using FishNet;
using UnityEngine.Events;
using FishNet.Object.Synchronizing;
using UnityEngine;

public class GrabBehavior : NetworkBehaviour
{
    public Rigidbody rigbod;
    public float grabRadius;
    public float force;
    public float maxReach = 2; 
    public float dampner;
    public float mouseSyncSpeed = 1;
    [SyncVar]
    public Grabbable grabTarget;
    


    /// <summary>
    /// Stays true while the button is held so a grab is retried every frame until one succeeds.
    /// </summary>
    private bool autoGrab = false;
    public bool canBreak = true;
    public int mouseIndex = 0;
    public bool requireClickToMove = false;


    [SyncVar]
    public Vector3 mouseDelta;
    public Vector3 handPos;

    [SyncVar]
    public Vector3 offset;

    public ForceHandler forceHandler;

    public SyncRigbod sync;

    

    [HideInInspector]
    public UnityEvent onUpdate = new UnityEvent();

    void Update()
    {
        if (IsOwner)
        {
             
            if (Input.GetMouseButtonDown(mouseIndex)) autoGrab = true;
            if (Input.GetMouseButtonUp(mouseIndex)) autoGrab = false;

            // Grabs on the press frame, or on a later frame while held with nothing grabbed, and
            // only if TestGrip passes.
            if ((Input.GetMouseButtonDown(mouseIndex) || (autoGrab && !grabTarget)) && TestGrip())
            {

                var newPos = GetHandPos();
                var target = FindGrabTarget(newPos);
                if (target && target.rigbod != rigbod)
                {
                    Connect(target);
                    // The offset is capped at half the target's x scale; with scale 1 and a grab
                    // point 3 units from its centre, the offset length is 0.5.
                    var maxOffset = grabTarget.transform.lossyScale.x / 2;
                    offset = Vector3.ClampMagnitude((grabTarget.rigbod.position - newPos), maxOffset);
                    SyncOffset(offset);
                    autoGrab = false;
                }
            }
            else if (Input.GetMouseButtonUp(mouseIndex) && grabTarget)
            {
                Disconnect();
            }

            if((grabTarget && !grabTarget.gameObject.activeSelf) || !TestGrip()) {

                Disconnect();
            }


            var hand = GetHandPos();

            // Holding LeftShift lets the hand follow the mouse freely; otherwise the hand is
            // pinned to the target minus the offset.
            if(Input.GetKey(KeyCode.LeftShift) || !grabTarget)
            {
                handPos  = hand;
            }
            else if(grabTarget)
            {
                handPos = grabTarget.rigbod.position - offset;
            } 

            if (!TestGrip()) Disconnect();
            mouseDelta = hand - transform.position;
            SyncMouseDelta(mouseDelta);
        }
        else
        {
          
            if (grabTarget)
            {
                handPos = grabTarget.rigbod.position - offset;
            }
            else
            {
                // Non-owners ease toward the synced mouse point; when mouseSyncSpeed times
                // deltaTime reaches 1, Lerp snaps straight to it.
                var target = transform.position + mouseDelta + offset;
                handPos  = Vector3.Lerp(handPos, target, mouseSyncSpeed * Time.deltaTime);
            }

        }
        onUpdate.Invoke();
    }

    public bool TestGrip()
    {
        // With breaking off, or nothing grabbed, the grip always holds.
        if (!canBreak || !grabTarget) return true;
        return forceHandler.TestForce(grabTarget.rigbod);
    }

    [ServerRpc]
    public void SyncGrabTarget(Grabbable target)
    {
        grabTarget = target;
    }


    [ServerRpc]
    public void SyncMouseDelta(Vector3 newDelta)
    {
        mouseDelta = newDelta;
    }

    [ServerRpc]
    public void SyncOffset(Vector3 offset)
    {
        this.offset = offset;
    }

    private void OnDisable()
    {
        Disconnect();
    }

    void FixedUpdate()
    {

        if (grabTarget)
        {
            var targetPos = transform.position + mouseDelta;
            // Both points go through RepeatObject.GetVirtualPos relative to this transform, so
            // their difference is taken in the same space.
            targetPos = RepeatObject.GetVirtualPos(transform.position, targetPos);
            var handPos = RepeatObject.GetVirtualPos(transform.position, this.handPos);
            MoveGrabTarget(targetPos - handPos);

        }
    }
    public Vector3 GetHandPos()
    {
        Vector3 result;
        if(Application.isFocused) 
        {
            // Places the screen point on this object's z plane, so the orthographic camera's z
            // does not shift it.
            var offset = transform.position.z - Camera.main.transform.position.z; //Curse you orthographic camera :)
            var transformed = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward*offset);
            var offseted = transformed - transform.position;
            Vector3 clamped = Vector3.ClampMagnitude(offseted, maxReach);     
            result = clamped + transform.position;
        }
        else
        {
            result = transform.position;
            // Losing window focus returns this transform's position and drops any grab.
            if(grabTarget) Disconnect();
        }
        
        return result;
    }

    
    public Grabbable FindGrabTarget(Vector3 pos)
    {
        
        float maxDist = grabRadius;
        Grabbable result = null;

        foreach(var grabbing in Grabbable.all)
        {
            if(grabbing.rigbod != rigbod) 
            {
                var scaled = grabbing.transform.lossyScale.x / 2;
                // Distance is measured to the edge by subtracting half the x scale: radius 1,
                // centre 1.2 away, scale 1 gives 0.7, which is accepted. Each match lowers
                // maxDist, so the nearest wins.
                var query = Vector3.Distance(pos, grabbing.transform.position) - scaled;
                if(query <= maxDist)
                {
                    maxDist = query;
                    result = grabbing;
                }
                
                
            }
        }
        return result;
    }
    public Vector3 MutualVelocity(Rigidbody a, Rigidbody b)
    {
        // Momentum-weighted velocity: masses 1 and 3 moving at 4 and 0 give 1.
        return ((a.mass*a.velocity) + (b.mass * b.velocity))/(a.mass + b.mass);
    }

    public void MoveGrabTarget(Vector3 delta)
    {
        if (!grabTarget) return;
        var preForce = delta*force;
        // Damping opposes the relative velocity. The same force is applied to both bodies with
        // opposite signs, so the pull adds no net momentum.
        var dampening = (grabTarget.rigbod.velocity-rigbod.velocity) * dampner;
        var mainForce = preForce - dampening;
        
        grabTarget.rigbod.AddForce(mainForce);
        rigbod.AddForce(-mainForce);
    }

    void OnDrawGizmos()
    {
        if(Input.GetKey(KeyCode.LeftShift) && grabTarget)
        {
            var handDelta = -(GetHandPos() + offset - mouseDelta);
            Gizmos.DrawRay(transform.position, handDelta);
            Gizmos.DrawRay(mouseDelta, -handDelta);
        }
    }

    public void Connect(Grabbable target)
    {
        grabTarget = target;
        SyncGrabTarget(target);
        // Both bodies start at the shared velocity so the grab does not jolt either one.
        rigbod.velocity = target.rigbod.velocity = MutualVelocity(rigbod, target.rigbod);
        sync.Sync();

        target.OnGrabbed(this);
    }

    public void Disconnect()
    {
        if (grabTarget) grabTarget.OnReleased();
        grabTarget = null;
        // Null is sent to the server even when nothing was grabbed.
        SyncGrabTarget(grabTarget);
        sync.Sync();

    }
}
