/*
 * At scene start, gives each of the four skill slot images a sprite from either the physical or
 * the magical icon array, chosen by PlayerInfoHandler.playerStyle. Index i of the chosen array
 * goes to skills[i], so skills and both arrays need at least four entries. A style other than
 * "phy" or "mag" leaves the sprites as set in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skills : MonoBehaviour
{
    public Sprite[] phySkillIcons;
    public Sprite[] magSkillIcons;
    public GameObject[] skills;

    // Start is called before the first frame update
    void Start()
    {
        //initialize
        switch (PlayerInfoHandler.playerStyle)
        {
            case "phy":
            {
                skills[0].GetComponent<Image>().sprite = phySkillIcons[0];
                skills[1].GetComponent<Image>().sprite = phySkillIcons[1];
                skills[2].GetComponent<Image>().sprite = phySkillIcons[2];
                skills[3].GetComponent<Image>().sprite = phySkillIcons[3];
                break;
            }
            case "mag":
            {
                skills[0].GetComponent<Image>().sprite = magSkillIcons[0];
                skills[1].GetComponent<Image>().sprite = magSkillIcons[1];
                skills[2].GetComponent<Image>().sprite = magSkillIcons[2];
                skills[3].GetComponent<Image>().sprite = magSkillIcons[3];
                break;
            }
        }


    }
}
