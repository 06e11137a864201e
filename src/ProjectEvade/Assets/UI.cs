using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
	private Text display;
	private string text;

    // Start is called before the first frame update
    void Start()
    {
        display = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
    	text = "Score:  " + GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerLogic>().GetScore() + "\nHP: " + GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerLogic>().GetHP();
        display.text = text;
    }
}
