/*
 * Draws a two-point line from this object's local origin toward a grab hand, and redraws it each
 * time the grab behavior fires onUpdate after the client starts.
 */
using UnityEngine;

using FishNet.Object;

public class GrabbingArm : NetworkBehaviour   
{

    public GrabBehavior grabBhvr;
    public LineRenderer line;
    public Vector3 offset;
    public Vector3 defaultEndPos;
    public float midSpeed = 1;

    public override void OnStartClient()
    {
        base.OnStartClient();
        offset = line.GetPosition(0) - transform.position;
        defaultEndPos = Vector3.zero;
        line.useWorldSpace = false;
        if(!grabBhvr) Debug.Log(gameObject.name);
        grabBhvr.onUpdate.AddListener(Run);
    }

    void Update()
    {
        line.enabled = true;
    }

    public void Run()
    {
        
        var newStart = Vector3.zero ;
        line.SetPosition(0, newStart);

        Vector3 newEnd;
        // With no mouse movement the end falls back to defaultEndPos, which OnStartClient sets to
        // zero, so the line collapses onto its start.
        if(grabBhvr.mouseDelta == default) newEnd = defaultEndPos;
        else newEnd = grabBhvr.handPos - grabBhvr.transform.position;
        line.SetPosition(1, newEnd);
    }
    void OnEnable()
    {
    }

    void OnDisable()
    {
        line.enabled = false;
    }
}
