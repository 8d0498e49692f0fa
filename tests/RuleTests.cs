using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules that the jobs rest on.
public class RuleTests
{
	// Wrapping by whole map widths (2 × mapSize): an odd and an even number of widths, both signs.
	[Theory]
	[InlineData(5, 10, 0)]
	[InlineData(15, 10, -20)]
	[InlineData(25, 10, -20)]
	[InlineData(35, 10, -40)]
	[InlineData(7, 2, -8)]
	public void RepeatPosBringsADeltaBackWithinTheMap(float delta, float mapSize, float shift)
	{
		var repeat = RepeatObject.GetRepeatPos(new Vector3(delta, -delta, 0), mapSize);

		Assert.Equal(new Vector3(shift, -shift, 0), repeat);
	}

	// Relative speed 100 × mass / (π × size²) against the threshold 50; an explicit relVel replaces the bodies' velocities.
	[Theory]
	[InlineData(1, 1, 0, true)]
	[InlineData(5, 1, 0, false)]
	[InlineData(5, 2, 0, true)]
	[InlineData(1, 1, 200, false)]
	public void TestForceWeighsMassAndSize(float otherMass, float otherSize, float explicitRelVel, bool holds)
	{
		var ship = new GameObject().AddComponent<ForceHandler>();
		ship.rigbod = ship.gameObject.AddComponent<Rigidbody>();
		var other = new GameObject().AddComponent<Rigidbody>();
		other.mass = otherMass;
		other.transform.localScale = Vector3.one * otherSize;
		other.velocity = new Vector3(0, 100, 0);

		Assert.Equal(holds, ship.TestForce(other, new Vector3(explicitRelVel, 0, 0)));
	}
}
