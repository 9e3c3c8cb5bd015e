/*
 * Runs the start menu. The legacy GameStart clip plays forward on start and in reverse on back.
 * The physical and magic toggles are kept from both being on. Confirming writes the chosen style
 * into PlayerInfoHandler.playerStyle and then loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameStartFunction : MonoBehaviour
{
    Toggle phyToggle;
    Toggle magToggle;

    // Start is called before the first frame update
    void Start()
    {
        phyToggle = gameObject.transform.Find("ButtonLayer2/PhyToggle").gameObject.GetComponent<Toggle>();
        magToggle = gameObject.transform.Find("ButtonLayer2/MagToggle").gameObject.GetComponent<Toggle>();
    }

    public void ClickStart()
    {
        Animation animation = gameObject.GetComponent<Animation>();
        animation["GameStart"].time = 0;
        animation["GameStart"].speed = 1;
        animation.Play("GameStart");
    }

    public void ClickBack()
    {
        Animation animation = gameObject.GetComponent<Animation>();
        animation["GameStart"].time = animation["GameStart"].length;
        // Starting at the clip's end with speed -1 plays it backward, undoing what ClickStart
        // played.
        animation["GameStart"].speed = -1;
        animation.Play("GameStart");
    }

    public void ClickPhy()
    {
        if(phyToggle.isOn)
        {
            magToggle.isOn = false;
            
        }
    }

    public void ClickMag()
    {
        if(magToggle.isOn)
        {
            phyToggle.isOn = false;
        }
    }

    public void ClickExit()
    {
        Application.Quit();
    }

    public void ClickConfirm()
    {
        // With neither toggle on, playerStyle keeps its previous value and the scene still loads.
        if(phyToggle.isOn)
        {
            PlayerInfoHandler.playerStyle = "phy";
        }
        else if(magToggle.isOn)
        {
            PlayerInfoHandler.playerStyle = "mag";
        }


        SceneManager.LoadScene(1);
    }
}
