using System.IO;
using System.Linq;
using FishNet;
using FishNet.Object;
using FishNet.Serializing;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// One test a job of shared/JOBS.md, through the example's scene and typed commands.
public class JobTests
{
	static void Run(params string[] lines)
	{
		foreach (var line in lines) Game.Run(line);
	}

	static Character Host()
	{
		Game.Load();
		Run("name Ann", "host", "frames 1");
		return Character.main;
	}

	// The scene's rocks (Rock 2 is [1]: mass 1, size 1), moved out of the way.
	static Transform[] Rocks()
	{
		var rocks = Object.FindObjectsOfType<MissileTarget>().Select(t => t.transform).ToArray();
		foreach (var rock in rocks) rock.position = new Vector3(8, 8, 0);
		return rocks;
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

	[Fact]
	public void HostSpawnsTheOwnPlayerAndACharacterOfRandomHueThatTheCameraFollows()
	{
		var character = Host();
		Color.RGBToHSV(character.sprite.color, out _, out float saturation, out float value);

		Assert.True(character.IsOwner && Player.networkPlayer.IsOwner);
		Assert.Equal(character, Player.networkPlayer.character);
		Assert.Contains(Player.networkPlayer, GameManager.Instance.players);
		Assert.Equal((1f, 1f), (saturation, value));
		Near(new Vector3(0, 0, -10), Camera.main.transform.position - character.transform.position);
	}

	[Fact]
	public void JoinConnectsOnlyToAServerInThisProcess()
	{
		Game.Load();
		var log = new StringWriter();
		System.Console.SetOut(log);
		Run("join", "frames 1");
		Assert.Contains("Connection failed", log.ToString());
		Assert.Empty(Object.FindObjectsOfType<Player>());

		InstanceFinder.ServerManager.StartConnection();
		Run("join", "frames 1");
		Assert.True(Object.FindObjectsOfType<Player>().Single().IsOwner);
	}

	[Fact]
	public void TheTypedNameReachesTheNameTagAlsoWhenTypedLater()
	{
		var character = Host();
		Assert.Equal(("Ann", "Ann"), (Player.networkPlayer.username, character.nameTag.text));

		Run("name Bob", "frames 1");
		Assert.Equal(("Bob", "Bob"), (Player.networkPlayer.username, character.nameTag.text));
	}

	[Fact]
	public void ArrowKeysFlyTheOwnCharacterAtItsSpeed()
	{
		var character = Host();
		Run("key right down", "key up down", "frames 50", "key right up", "key up up");

		float side = (float)System.Math.Sqrt(0.5);
		Near(new Vector3(side, side, 0), character.transform.position);
	}

	[Fact]
	public void SpaceShiftsTheHue()
	{
		var character = Host();
		Color.RGBToHSV(character.sprite.color, out float before, out _, out _);
		Run("key space down", "frames 1", "key space up");
		Color.RGBToHSV(character.sprite.color, out float after, out _, out _);

		Assert.Equal((before + 0.02f) % 1, after, 3);
	}

	[Fact]
	public void ScoreShowsWithItsDecimalsAndZeroAsZero()
	{
		var character = Host();
		Assert.Equal("0", character.scoreText.text);

		character.AddScore(1.5f);
		Run("frames 1");
		Assert.Equal("1.50", character.scoreText.text);
	}

	[Fact]
	public void LeaderboardListsTheTopScoresThenTheMainCharacterBelowTheCut()
	{
		var main = Host();
		foreach (var (name, score) in new[] { ("Cy", 3f), ("Bo", 5f) })
		{
			var other = Object.Instantiate(Player.networkPlayer.charPrfb);
			Player.networkPlayer.Spawn(other.gameObject);
			other.characterName = name;
			other.AddScore(score);
		}
		main.AddScore(1);
		Game.leaderboard.length = 2;
		Run("frames 1");

		Assert.Equal("leaderboard\n1 Bo 5.00\n2 Cy 3.00\n---------\n3 Ann 1.00\n", Game.leaderboard.board.text);
	}

	[Fact]
	public void CameraKeepsItsOffsetFromTheCharacterAndGoesBackWithoutIt()
	{
		var character = Host();
		character.transform.position = new Vector3(3, 4, 0);
		Run("frames 1");
		Near(new Vector3(3, 4, -10), Camera.main.transform.position);

		character.Despawn(character.gameObject);
		Run("frames 2");
		Near(new Vector3(0, 0, -10), Camera.main.transform.position);
	}

	[Fact]
	public void TheMainCharacterCentresTheWrappedMap()
	{
		var character = Host();
		var rocks = Object.FindObjectsOfType<MissileTarget>().Select(t => t.transform.position).ToArray();
		Assert.All(rocks, p => Assert.True(p != Vector3.zero && Mathf.Abs(p.x) <= 10 && Mathf.Abs(p.y) <= 10));

		character.transform.position = new Vector3(10.5f, 0, 0);
		Run("frames 2");
		Near(new Vector3(-9.5f, 0, 0), character.transform.position);

		var rock = Rocks()[0];
		rock.position = new Vector3(5.5f, 3, 0);
		Run("frames 1");
		Near(new Vector3(-14.5f, 3, 0), rock.position);
	}

	[Fact]
	public void BackgroundIsMadeOnceWithinItsRangesDriftsAndShowsOnlyWithACentre()
	{
		Game.Load();
		Run("frames 1");
		var stars = Object.FindObjectsOfType<BackgroundObject>();
		Assert.Equal(50, stars.Length);
		Assert.All(stars, s => Assert.True(!s.sprite.enabled && s.transform.localScale.x >= 0.3f && s.transform.localScale.x <= 4 && s.velocity.magnitude <= 20.001f));

		Run("host", "frames 100");
		var before = stars.Select(s => s.transform.position).ToArray();
		Run("frames 1");
		Assert.Equal(50, Object.FindObjectsOfType<BackgroundObject>().Length);
		Assert.All(stars, s => Assert.True(s.sprite.enabled && Mathf.Abs(s.transform.position.x) <= 50 && Mathf.Abs(s.transform.position.y) <= 50));
		Assert.True(stars.Where((s, i) => s.transform.position == before[i] + s.velocity * 0.02f).Count() > 45);
	}

	[Fact]
	public void GrabPullsTheNearestRockTowardTheHandUntilReleasedOrBroken()
	{
		var character = Host();
		var grab = character.GetComponent<GrabBehavior>();
		var rock = Rocks()[1].GetComponent<Rigidbody>();
		rock.transform.position = new Vector3(1.5f, 0, 0);
		rock.velocity = new Vector3(0, 2, 0);
		Run("mouse 1.5 0", "button 1 down", "frames 1");
		Assert.Equal(rock, grab.grabTarget.rigbod);
		Near(new Vector3(0, 1, 0), character.rigbod.velocity);
		Near(new Vector3(0, 1, 0), rock.velocity);

		Run("mouse 1.5 1", "frames 20");
		Assert.True(rock.position.y - character.transform.position.y > 0.5f);
		Near(grab.handPos - character.transform.position, character.GetComponent<LineRenderer>().GetPosition(1));

		Run("key shift down", "mouse -1 0", "frames 1", "key shift up");
		Assert.True((grab.handPos - character.transform.position - new Vector3(-1, 0, 0)).magnitude < 0.1f);

		Run("button 1 up", "frames 1");
		Assert.Null(grab.grabTarget);

		Run("mouse 1.5 0", "button 1 down", "frames 1");
		rock.velocity = new Vector3(0, 200, 0);
		Run("frames 1");
		Assert.Null(grab.grabTarget);
	}

	[Fact]
	public void FireLaunchesAMissileTowardTheMouseUntilTheAmmoRunsOut()
	{
		var character = Host();
		var launcher = character.GetComponent<MissileLauncher>();
		Rocks();
		Run("mouse 3 0", "button 0 down", "frames 1", "button 0 up");
		var missile = Object.FindObjectsOfType<Missile>().Single();
		Near(new Vector3(1, 0, 0), missile.transform.position);
		Near(new Vector3(10, 0, 0), missile.rigbod.velocity);
		Near(new Vector3(-2, 0, 0), character.rigbod.velocity);
		Assert.Equal(9, launcher.amo);

		launcher.amo = 0;
		Run("frames 1", "button 0 down", "frames 1", "button 0 up");
		Assert.Single(Object.FindObjectsOfType<Missile>());
	}

	// Rock 1 is nearer across the map's edge (9.1 away) than straight on (10.9), and than the others (10.6).
	[Fact]
	public void MissileSteersToTheNearestCopyOfATargetAndIsDespawnedAfterItsLifeTime()
	{
		Host();
		Assert.Equal(3, MissileTarget.allTargets.Count);
		var rocks = Rocks();
		rocks[0].position = new Vector3(-9.9f, 0, 0);
		Run("mouse 3 0", "button 0 down", "frames 2", "button 0 up");
		var missile = Object.FindObjectsOfType<Missile>().Single();
		Assert.Equal(rocks[0], missile.targetObj);
		Assert.True(missile.rigbod.velocity.x > 9);

		Run("frames 150");
		Assert.Empty(Object.FindObjectsOfType<Missile>());
		rocks[2].GetComponent<MissileTarget>().Despawn(rocks[2].gameObject);
		Assert.Equal(2, MissileTarget.allTargets.Count);
	}

	// At maxCatchVelocity the missile is caught and the momentum shared; faster, both bounce.
	[Theory]
	[InlineData(10, 10, -2f / 1.2f)]
	[InlineData(15, 9, -1.2f)]
	public void AMissileTouchingTheShipIsCaughtOrBounces(float speed, int ammo, float shipVelocity)
	{
		var character = Host();
		Rocks();
		Run("mouse 3 0", "button 0 down", "frames 1", "button 0 up");
		var missile = Object.FindObjectsOfType<Missile>().Single();
		missile.seakTargets = false;
		missile.transform.position = new Vector3(0.7f, 0, 0);
		missile.rigbod.velocity = new Vector3(-speed, 0, 0);
		character.rigbod.velocity = Vector3.zero;
		Run("frames 1");

		Assert.Equal(ammo, character.GetComponent<MissileLauncher>().amo);
		Assert.Equal(ammo == 10, !missile);
		Assert.Equal(shipVelocity, character.rigbod.velocity.x, 3);
	}

	[Fact]
	public void RocksShowBlueWhenTheShipCouldHoldThemAndRedWhenNot()
	{
		var character = Host();
		var rock = Rocks()[1].GetComponent<Rigidbody>();
		Assert.Equal(Color.blue, rock.GetComponent<SpriteRenderer>().color);
		Assert.Equal(Color.blue.linear, character.GetComponent<LineRenderer>().startColor);

		rock.velocity = new Vector3(0, 200, 0);
		Run("frames 1");
		Assert.Equal(Color.red, rock.GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void SyncRigbodSetsTheBodyOfTheObserversCopy()
	{
		Host();
		var sync = Rocks()[1].GetComponent<SyncRigbod>();
		sync.SyncServer(new Vector3(2, 3, 0), new Vector3(1, 0, 0));

		Near(new Vector3(2, 3, 0), sync.transform.position);
		Near(new Vector3(1, 0, 0), sync.rigbod.velocity);
	}

	[Fact]
	public void SetSceneLoadsABuiltSceneAndKeepsTheCurrentOneForAnIndexWithNone()
	{
		Host();
		var menu = Game.menu;
		var log = new StringWriter();
		System.Console.SetError(log);
		Run("scene 4");
		Assert.Contains("invalid build index 4", log.ToString());
		Assert.True(menu && Character.main);

		Run("scene 0");
		Assert.True(!menu && Game.menu);
		Assert.Empty(Character.all);
		Assert.Empty(MissileTarget.allTargets);
	}

	[Fact]
	public void GeneratedReadersReadSpawnedReferences()
	{
		var character = Host();
		var rock = Rocks()[0].GetComponent<Grabbable>();

		Assert.Equal(character, GenericReader<Character>.Read(ReaderOf(character)));
		Assert.Equal(Player.networkPlayer, GenericReader<Player>.Read(ReaderOf(Player.networkPlayer)));
		Assert.Equal(rock, GenericReader<Grabbable>.Read(ReaderOf(rock)));
	}

	static Reader ReaderOf(NetworkBehaviour behaviour) => new Reader(System.BitConverter.GetBytes(behaviour.ObjectId).Append(behaviour.ComponentIndex).ToArray());
}
