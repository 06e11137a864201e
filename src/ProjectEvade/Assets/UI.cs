using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
	private Text display;

    // Start is called before the first frame update
    void Start()
    {
        display = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
    	// The text is rebuilt every frame, looking the player up by tag twice per frame.
    	display.text = "Score:  " + GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerLogic>().GetScore() + "\nHP: " + GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerLogic>().GetHP();
    }
}
