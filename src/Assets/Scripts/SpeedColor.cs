/*
 * Tints each networked body red or blue depending on whether the local player's force handler
 * accepts its rigidbody. On client start, an owned center candidate becomes the static center, and
 * every other instance joins the shared list. Once a center exists, each instance recolors every
 * frame using the center's TestForce result and the center's two colors.
 */
using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;
using UnityEngine.Serialization;

public class SpeedColor : NetworkBehaviour
{
    public static List<SpeedColor> all = new List<SpeedColor>();
    public static SpeedColor center;
    public Rigidbody rigbod;
    public SpriteRenderer sprite;
    public LineRenderer line;
    
    public ForceHandler forceHandler;
    
    public Color red = Color.red;
    public Color blue = Color.blue;

    public bool centerCandidate = false;

    public override void OnStartClient()
    {
        base.OnStartClient();

        if (IsOwner && centerCandidate)
        {
            center = this;
            DoColor();
        }
        else
        {
            all.Add(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (center) DoColor();
    }

    public void DoColor()
    {
        Color color;

        if (!center.forceHandler.TestForce(rigbod))
        {
            color = center.red;
        }
        else
        {
            color = center.blue;
        }
        
        if (line)
        {
            line.startColor = color.linear;
            // The end color is converted to linear twice, so it differs from the start color.
            line.endColor = color.linear.linear;
        }

        if (sprite) sprite.color = color;
    }

    public override void OnStopServer()
    {
        base.OnStopServer();

        all.Remove(this);
    }
}
