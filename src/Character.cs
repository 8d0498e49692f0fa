/*
 * Networked player character that spawns with a server-chosen random color, registers itself on
 * each client and marks the owning client's copy as main. The owner reads axis input to move
 * itself directly and presses Space to ask the server to advance the hue, which the server then
 * sends to all observers to paint the sprite. Names and scores are synced variables, and a name
 * change refreshes the name tag.
 */
using UnityEngine;
using System.Collections.Generic;
using FishNet.Object;
using TMPro;
using FishNet.Object.Synchronizing;


public class Character : NetworkBehaviour
{
	/// <summary>
	/// Added in OnStartClient and removed in OnStopClient, so it lists the characters started on
	/// this client.
	/// </summary>
	public static List<Character> all = new List<Character>();
	public static Character main;
	public static Vector3 mainPos;
	public int scoreDeciPlaces = 2;
	public bool setColor = false;
	public bool alive = true;
	public float speed = 1;
	public float hueShiftSpeed = 1;
	
	// Sync values
	[SyncVar] 
	public float score;
	[SyncVar]
	public Color color;
	[SyncVar(OnChange = nameof(OnNameChange))]
	public string characterName;
	
	public TextMeshProUGUI nameTag;
	public TextMeshProUGUI scoreText;
	public Rigidbody rigbod;
	public SpriteRenderer sprite;
	

	
	public override void OnStartServer()
	{
		base.OnStartServer();
		
		// Set random color
		color = GetRandomHue();
	}
	
	public override void OnStartClient()
	{
		base.OnStartClient();
		
		// Add to array
		all.Add(this);
		
		SetupCharacter();
		
		if (IsOwner)
			main = this;
	}
	
	public void MoveCharacter(Vector3 direction)
	{
		transform.position += direction * speed;
	}
	
	public void SetupCharacter()
	{
		if (setColor)
			SetColor(color);
	}
	
	[ServerRpc]
	public void SetName(string name)
	{
		characterName = name;
	}
	
	public void OnNameChange(string prev, string next, bool asServer)
	{
		nameTag.text = characterName;
	}
	
	public static Color GetRandomHue()
	{
		return Color.HSVToRGB(Random.Range(0f, 1f), 1, 1);
	}
	
	public static Color GetNextHue(Color start, float speed)
	{
		Color.RGBToHSV(start, out var h, out var s, out var v);
		// Example: hue 0.95, speed 1 and deltaTime 0.1 give 1.05, which Repeat wraps to 0.05.
		float newHue = Mathf.Repeat(h + speed * Time.deltaTime, 1);
		return Color.HSVToRGB(newHue, s, v);
	}
	
	public void SetColor(Color color)
	{
		sprite.color = color;
	}
	
	private void Update()
	{
		if (IsOwner)
		{
			// Movement
			float x = Input.GetAxisRaw("Horizontal");
			float y = Input.GetAxisRaw("Vertical");
			Vector2 input = new Vector2(x, y);
			// Normalizing keeps diagonal moves at the same speed as straight ones.
			if (input.magnitude > 0)
				MoveCharacter(Time.deltaTime * input.normalized);
			
			//Changing colors
			if (Input.GetKeyDown(KeyCode.Space))
				ToggleColorServer(this);
		}
		
		// Display score
		int scoreMultiplier = 1;
		for (int i = 0; i < scoreDeciPlaces; i++)
			scoreMultiplier *= 10;
		scoreText.text = Leaderboard.FormatScore(score, scoreDeciPlaces);
		
		// Camera
		if (main == this)
		{
			mainPos = transform.position;
		}
	}
	
	[ServerRpc]
	public void ToggleColorServer(Character character)
	{
		// The shift uses the server's frame time when the call runs, so one press moves the hue
		// only slightly.
		color = GetNextHue(color, hueShiftSpeed);
		ToggleColorObserver(character, color);
	}
	
	[ObserversRpc]
	public void ToggleColorObserver(Character character, Color color)
	{
		character.SetColor(color);
	}
	
	public void AddScore(float value)
	{
		score += value;
	}
	
	public override void OnStopClient()
	{
		base.OnStopClient();
		
		// Remove from array
		all.Remove(this);
	}
}
