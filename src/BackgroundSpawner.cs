/*
 * Builds a field of randomly placed, sized, coloured and moving BackgroundObject copies under this
 * transform. Setting generate to true destroys the previous batch and spawns count new ones on the
 * next Update.
 */
using System.Collections.Generic;
using UnityEngine;


public class BackgroundSpawner : MonoBehaviour
{
	public int count = 50;
	public float minSize = 0.3f;
	public float maxSize = 4;
	public float minSpeed = 0;
	public float maxSpeed = 20;
	public float boxSize = 50;
	public Color a = Color.white;
	public Color b = Color.white;
	public bool generate = true;
	public BackgroundObject prefab;
	private List<BackgroundObject> objs= new List<BackgroundObject>();
	
	void Update()
	{
		// generate is a one-shot trigger: it is cleared at the end, so rebuilding happens once per
		// time it is set.
		if (generate)
		{
			foreach (BackgroundObject o in objs)
				Destroy(o.gameObject, 0.01f);
			objs.Clear();
			
			for (int i = 0; i < count; i++)
			{
				BackgroundObject obj = Instantiate(prefab).GetComponent<BackgroundObject>();
				obj.transform.parent = transform;
				// Adding Vector3.forward shifts each spawn one unit along z.
				obj.transform.position = RepeatObject.RandomPos() * boxSize + Vector3.forward;
				obj.backgroundSize = boxSize;
				
				// Rotating up by a random angle about z gives a unit direction in the XY plane,
				// which speed then scales.
				Vector3 dir = Quaternion.AngleAxis(Random.value * 360, Vector3.forward) * Vector3.up;
				float speed = Random.Range(minSpeed, maxSpeed);
				obj.velocity = dir * speed;
				
				obj.transform.localScale = Vector3.one * Random.Range(minSize, maxSize);
				
				Color color = Color.Lerp(a, b, Random.value);
				obj.sprite.color = color;
				
				objs.Add(obj);
			}
			
			generate = false;
		}
	}
}
