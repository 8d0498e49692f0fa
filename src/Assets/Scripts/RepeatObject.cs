/*
 * Wraps positions on a map that repeats every 2 × mapSize along each axis, so each object is shown
 * at its copy nearest the main character. The RepeatObject on Character.main's GameObject becomes
 * the static center and folds itself back around the origin. Every other one is placed relative to
 * Character.mainPos, using the center's mapSize.
 */
using FishNet.Object;
using UnityEngine;

public class RepeatObject : NetworkBehaviour
{
    public static RepeatObject center;
    static RepeatObject updatedCenter;
    public float mapSize = 10;
    public bool setRandomPos = false;
    public bool centerElectable = false;

    public override void OnStartClient()
    {
        base.OnStartClient();
        if (setRandomPos)
        {
            Vector3 pos = RandomPos() * mapSize;
            transform.position = pos;
        }
    }

    void Update()
    {
        // The center is claimed once, by whichever object sits on Character.main; until then
        // nothing is moved.
        if (!center)
        {
            if (Character.main && Character.main.gameObject == gameObject)
            {
                center = this;
            }
        }

        if (!center) return;

        if (center != this)
        {
            SetPos(transform.position);
        }
        else
        {
            transform.position = GetVirtualPos(Vector3.zero, transform.position);
        }
    }

    public void SetPos(Vector3 pos)
    {
        transform.position = GetVirtualPos(Character.mainPos, pos);
    }

    public static Vector3 GetRepeatPos(Vector3 delta, float mapSize)
    {
        return new Vector3
        {
            x = GetRepeatDimension(delta.x, mapSize),
            y = GetRepeatDimension(delta.y, mapSize),
            z = GetRepeatDimension(delta.z, mapSize),
        };
    }

    static float GetRepeatDimension(float delta, float mapSize)
    {
        // Zero returns early, since delta / dist would otherwise divide by zero.
        if (delta == 0) return 0;

        var dist = Mathf.Abs(delta);
        var numMaps = Mathf.FloorToInt(dist / mapSize);

        float Mod = numMaps;

        // Odd counts round up to the next even count, so the shift is a multiple of 2 × mapSize.
        // With mapSize 10, delta 15 gives numMaps 1, Mod 2 and shift -20, landing at -5; delta 25
        // gives shift -20, landing at 5.
        if (numMaps % 2 == 1)
        {
            Mod++;
        }

        return (delta / dist) * -Mod * mapSize;
    }


    void OnDrawGizmos()
    {
        if (center != this) return;
        var cubeSize = mapSize * 2 * Vector3.one;

        Gizmos.DrawWireCube(transform.position, cubeSize);
        Gizmos.DrawWireCube(Vector3.zero, cubeSize);
    }

    public static Vector3 RandomPos()
    {
        return new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    }

    public static Vector3 GetVirtualPos(Vector3 centerPos, Vector3 other)
    {
        if (center)
        {
            var delta = other - centerPos;

            other += GetRepeatPos(delta, center.mapSize);
            return other;
        }
        else return other;
    }
}
