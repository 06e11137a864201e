/*
 * Drives the main menu's buttons by loading scenes, quitting, toggling global audio pause, and
 * showing or hiding the main, options, how-to-play and credits panels. FindGameObjectWithTag only
 * returns active objects, so each panel must be active when Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
	private GameObject MainMenu;
    private GameObject OptionsMenu;
    private GameObject HTPPanel;
    private GameObject CreditsPanel;

    void Start()
    {
        MainMenu = GameObject.FindGameObjectWithTag("MainMenu");
        OptionsMenu = GameObject.FindGameObjectWithTag("OptionsMenu");
        HTPPanel = GameObject.FindGameObjectWithTag("HTPpopup");
        CreditsPanel = GameObject.FindGameObjectWithTag("CreditsPopup");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Play()
    {
        SceneManager.LoadScene("Gameplay");
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Both popups are closed when moving between the main and options menus, so neither stays open
    /// over the other screen.
    /// </summary>
    public void Options()
    {
    	MainMenu.SetActive(false);
    	OptionsMenu.SetActive(true);
    	CloseCredits();
    	CloseHTPlay();
    }

    public void BackToMainMenu()
    {
    	CloseCredits();
    	CloseHTPlay();
    	MainMenu.SetActive(true);
    	OptionsMenu.SetActive(false);
    }

    public void HTPlay()
    {
    	HTPPanel.SetActive(true);
    }

    public void CloseHTPlay()
    {
    	HTPPanel.SetActive(false);
    }

    public void CloseCredits()
    {
    	CreditsPanel.SetActive(false);
    }

    public void Credits()
    {
    	CreditsPanel.SetActive(true);
    }

    public void Mute()
    {
    	// Toggles pause on all audio at once, so pressing it again resumes playback.
    	AudioListener.pause = !AudioListener.pause;
    }
}
