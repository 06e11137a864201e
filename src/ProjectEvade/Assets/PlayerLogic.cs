/*
 * Drives the player each frame. It handles forward motion, sideways steering, speed increases tied
 * to score, a colour change every 15 seconds and gravity flips. It also handles pause and resume
 * and reacts to trigger contacts with obstacles, collectibles and healing items. Score and hp are
 * read from outside through GetScore and GetHP. Pausing and death both freeze the game by setting
 * Time.timeScale to 0 and switch the music to the menu theme. The menu and button objects it finds
 * by tag or name in Start are required by most later calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class PlayerLogic : MonoBehaviour
{
	private AudioSource audio;
	private AudioSource effects;
	public AudioClip gametheme;
	public AudioClip mmutheme;
	public AudioClip coin;
	public AudioClip health;
	public AudioClip damage;
	public AudioClip clrChange;
	public AudioClip modeChange;
	/// <summary>
	/// Units per second, used both for forward travel and for sideways steering.
	/// </summary>
	private int speed;
	private int Score;
	/// <summary>
	/// Next score at which speed rises, moving up by 50 each time it is reached.
	/// </summary>
	private int scrThreshold;
	private GameObject camMain;
	private GameObject Player;
	private GameObject DeathMenu;
	private GameObject PauseMenu;
	private GameObject OnScreenControls;
	private GameObject XButton;
	private Material red;
	private Material blu;
	private Material grn;
	private Material ylw;
	private float lastColorTime;
	/// <summary>
	/// 0 is red, 1 is blue and 2 is yellow, matching the material set in Start.
	/// </summary>
	private int currColor;
	private bool Flipped;
	private bool oscFlag;
	private int hp;
	/// <summary>
	/// Unscaled time of the last hit that cost hp, used for a one-second grace period.
	/// </summary>
	private float lastHitTime;

	private void Start()
	{
		//Menu flags
		DeathMenu = GameObject.FindGameObjectWithTag("ShowOnDeath");
		PauseMenu = GameObject.FindGameObjectWithTag("ShowOnPause");
		OnScreenControls = GameObject.Find("OnScreenControlsPanel");
		XButton = GameObject.Find("XButton");
		DeathMenu.SetActive(false);
		PauseMenu.SetActive(false);
		OnScreenControls.SetActive(false);

		//Player and camera declarations
		Player = GameObject.FindGameObjectWithTag("Player");
		camMain = GameObject.FindWithTag("MainCamera");

		//Material load
		red = Resources.Load("RedMaterial", typeof(Material)) as Material;
		grn = Resources.Load("GreenMaterial", typeof(Material)) as Material;
		blu = Resources.Load("BlueMaterial", typeof(Material)) as Material;
		ylw = Resources.Load("YellowMaterial", typeof(Material)) as Material;

		//Startup settings and values
		Player.GetComponent<MeshRenderer>().material = red;
		// Downward gravity is the unflipped state; PlayerFlip swaps it between -20 and +20 on y.
		Physics.gravity = new Vector3(0, -20, 0);
		Time.timeScale = 1;
		Player.transform.position = new Vector3(0, 0.7f, 0);
		currColor = 0;
		Score = 0;
		scrThreshold = 50;
		speed = 20;
		lastColorTime = Time.fixedTime;
		Flipped = false;
		oscFlag = false;
		hp = 3;
		lastHitTime = 0;

		//Audio t h i n g s
		audio = GetComponent<AudioSource>();
		effects = GetComponent<AudioSource>();
		audio.loop = true;
		audio.clip = gametheme;
		audio.Play();
	}

	// Update is called once per frame
	void Update()
	{
		SpeedControl();
		SteeringControl();
		PlayerColorControl();

		if(Input.GetKeyDown("space"))
		{
			// A flip is allowed only when the player's y is outside the 2 to 8 band, so not while
			// the player is mid-way between the surfaces.
			if(Player.transform.position.y > 8 || Player.transform.position.y < 2)
			{
				PlayerFlip();
			}
		}
		
		//Change color cheat
		if(Input.GetKeyDown("r"))
		{
			ChangeColorCheat();
		}

		//Extra life cheat
		if(Input.GetKeyDown("e"))
		{
			hp = hp+1;
		}

		//Score cheat
		if(Input.GetKeyDown("q"))
		{
			Score = Score + 10;
		}

		//Check escape
		if(Input.GetKeyDown("escape") && !DeathMenu.activeSelf)
		{
			// Escape toggles between paused and running, and is ignored once the death menu is
			// showing.
			if(Time.timeScale == 0 && PauseMenu.activeSelf)
			{
				ResumeGame();
			}
			else if(Time.timeScale == 1 && !PauseMenu.activeSelf)
			{
				PauseGame();
			}
		}
	}

	public void PauseGame()
	{
		Time.timeScale = 0;
		PauseMenu.SetActive(true);
		XButton.SetActive(false);
		// oscFlag records that the on-screen controls were hidden by the pause, so ResumeGame
		// shows them again only in that case.
		if(OnScreenControls.activeSelf)
		{
			OnScreenControls.SetActive(false);
			oscFlag = true;
		}
		audio.Stop();
		audio.loop = true;
		audio.clip = mmutheme;
		audio.Play();
	}

	public void ResumeGame()
	{
		Time.timeScale = 1;
		PauseMenu.SetActive(false);
		XButton.SetActive(true);
		if(oscFlag)
		{
			OnScreenControls.SetActive(true);
			oscFlag = false;
		}
		audio.Stop();
		audio.loop = true;
		audio.clip = gametheme;
		audio.Play();
	}

	public void oscButton()
	{
		if(OnScreenControls.activeSelf)
			OnScreenControls.SetActive(false);
		else
			OnScreenControls.SetActive(true);
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	public void RestartGame()
	{
		SceneManager.LoadScene("Gameplay");
	}

	public void toMainMenu()
	{
		SceneManager.LoadScene("MainMenu");
	}

	private void SpeedControl()
	{
		// Only one step per frame: at score 50 speed goes from 20 to 25 and the threshold to 100,
		// and at 100 speed becomes 30.
		if(Score >= scrThreshold)
		{
			speed = speed + 5;
			scrThreshold = scrThreshold + 50;
		}
	}

	private void SteeringControl()
	{
		float time = Time.deltaTime;
		// Forward motion runs every frame; sideways moves use the same speed per second.
		Player.transform.Translate(0, 0, time * speed);

		if(OnScreenControls.activeSelf)
		{
			// The ±9.5 bound is checked before moving, so the player can end up slightly past it
			// by one frame's step.
			if ((Input.GetAxis("Horizontal") < 0) && (Player.transform.position.x > -9.5))
			{
				Player.transform.Translate(-(time*speed), 0, 0);
			}
			if ((Input.GetAxis("Horizontal") > 0) && (Player.transform.position.x < 9.5))
			{
				Player.transform.Translate((time*speed), 0, 0);
			}
		}
		else
		{
			if(Input.GetKey("a") || Input.GetKey("left"))
			{
				if(Player.transform.position.x > -9.5)
				{
					Player.transform.Translate(-(time*speed), 0, 0);
				}
			}
			
			if(Input.GetKey("d") || Input.GetKey("right"))
			{
				if(Player.transform.position.x < 9.5)
				{
					Player.transform.Translate((time*speed), 0, 0);
				}
			}
		}
	}

	private void PlayerColorControl()
	{
		// Time.fixedTime is compared with the last change; after more than 15 seconds the player
		// takes one of the other two colours, each with a 50% chance.
		if(Time.fixedTime - lastColorTime > 15)
		{
			effects.PlayOneShot(clrChange, 0.2f);
			float rand = Random.value;
			if(currColor == 0)
			{
				if(rand <= 0.5f)
				{
					Player.GetComponent<MeshRenderer>().material = blu;
					currColor = 1;
				}
				else
				{
					Player.GetComponent<MeshRenderer>().material = ylw;
					currColor = 2;
				}
			}
			else if(currColor == 1)
			{
				if(rand <= 0.5f)
				{
					Player.GetComponent<MeshRenderer>().material = red;
					currColor = 0;
				}
				else
				{
					Player.GetComponent<MeshRenderer>().material = ylw;
					currColor = 2;
				}
			}
			else if(currColor == 2)
			{
				if(rand <= 0.5f)
				{
					Player.GetComponent<MeshRenderer>().material = blu;
					currColor = 1;
				}
				else
				{
					Player.GetComponent<MeshRenderer>().material = red;
					currColor = 0;
				}
			}
			lastColorTime = Time.fixedTime;
		}
	}

	public void PlayerFlip()
	{
		effects.PlayOneShot(modeChange, 0.2f);
		if(Flipped)
		{
			Physics.gravity = new Vector3(0,-20,0);
			// The camera is placed 3 units behind the player and 0.5 above it, or 0.5 below when
			// flipping.
			camMain.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y + 0.5f, Player.transform.position.z - 3.0f);
			// Rotate is relative, so the +40 and -40 tilts on successive flips cancel out.
			camMain.transform.Rotate(40,0,0);
		}
		else
		{
			Physics.gravity = new Vector3(0,20,0);
			camMain.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y - 0.5f, Player.transform.position.z - 3.0f);
			camMain.transform.Rotate(-40,0,0);
		}
		Flipped = !Flipped;
	}

	private void ChangeColorCheat()
	{
		// Same colour choice as the timed change, but with no sound, and it does not reset
		// lastColorTime.
		float rand = Random.value;
		if(currColor == 0)
		{
			if(rand <= 0.5f)
			{
				Player.GetComponent<MeshRenderer>().material = blu;
				currColor = 1;
			}
			else
			{
				Player.GetComponent<MeshRenderer>().material = ylw;
				currColor = 2;
			}
		}
		else if(currColor == 1)
		{
			if(rand <= 0.5f)
			{
				Player.GetComponent<MeshRenderer>().material = red;
				currColor = 0;
			}
			else
			{
				Player.GetComponent<MeshRenderer>().material = ylw;
				currColor = 2;
			}
		}
		else if(currColor == 2)
		{
			if(rand <= 0.5f)
			{
				Player.GetComponent<MeshRenderer>().material = blu;
				currColor = 1;
			}
			else
			{
				Player.GetComponent<MeshRenderer>().material = red;
				currColor = 0;
			}
		}
	}

	public int GetScore()
	{
		return Score;
	}

	public int GetHP()
	{
		return hp;
	}

	void OnTriggerEnter(Collider other)
	{
		//Collision logic
		if(other.gameObject.CompareTag("Obstacles"))
		{
			effects.PlayOneShot(damage, 0.2f);
			// The damage sound plays on every contact, but hp drops only if more than one unscaled
			// second has passed. From hp 3, three hits bring it to 0 and a fourth ends the game.
			if((Time.unscaledTime - lastHitTime) > 1.0f)
			{
				if(hp > 0)
				{
					hp--;
					lastHitTime = Time.unscaledTime;
				}
				else
				{
					Time.timeScale = 0;
					DeathMenu.SetActive(true);
					audio.Stop();
					audio.clip = mmutheme;
					audio.Play();
				}
			}
		}
		else if(other.gameObject.CompareTag("Collectibles"))
		{
			if(Flipped)
			{
				// The materials are compared by reference; both sides were assigned from the same
				// named resources. While flipped, the reward rule is inverted: matching colours
				// cost points and different colours earn them.
				if(other.gameObject.GetComponent<Renderer>().sharedMaterial == this.gameObject.GetComponent<Renderer>().sharedMaterial)
				{
					// A penalty is applied only when the score is above 0: from 5 it goes to 0,
					// and at 0 it stays at 0.
					if(Score > 0)
					{
						Score = Score-5;
					}
					effects.PlayOneShot(damage, 0.2f);
				}
				else
				{
					Score = Score+10;
					effects.PlayOneShot(coin, 0.2f);
				}
			}
			else
			{
				if(other.gameObject.GetComponent<Renderer>().sharedMaterial == this.gameObject.GetComponent<Renderer>().sharedMaterial)
				{
					Score = Score+10;
					effects.PlayOneShot(coin, 0.2f);
				}
				else
				{
					if(Score > 0)
					{
						Score = Score-5;
					}
					effects.PlayOneShot(damage, 0.2f);
				}
			}
		}
		else if(other.gameObject.CompareTag("Healing"))
		{
			// Healing caps hp at 3, though the 'e' cheat can raise it above that.
			if(hp<3)
			{
				hp++;
			}
			effects.PlayOneShot(health, 0.2f);
		}
		// Every triggering object is destroyed, obstacles included, whatever branch ran.
		Destroy(other.gameObject);
	}
}
