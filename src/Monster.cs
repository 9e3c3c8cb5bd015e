/*
 * Holds one monster's stats and skill text and fills the stats from an XML file chosen by
 * difficulty. The constructor records the name and levels, reads the matching level block, and
 * only then creates the buff and skill lists, so subclass constructors, which run after it, can
 * add to skillList. Stats missing from the file, or an unrecognised difficulty, leave the fields
 * at 0. The static AiBehaviour here does nothing; subclasses declare their own static AiBehaviour,
 * which hides this one, so it must be called on the concrete type.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;

public class Monster
{
    /// <summary>
    /// Element name looked up under the file root, and also the text used in battle log lines.
    /// </summary>
    public string name;
    public int mapLevel;
    /// <summary>
    /// Picks the level element to read, for example 2 reads Lv2.
    /// </summary>
    public int monsterLevel;
    /// <summary>
    /// Each float below comes from the element of matching name inside the level block, such as atk
    /// from Atk and pDef from Pdef, and stays 0 when that element is absent.
    /// </summary>
    public float maxShadowValue;
    public float shaValRestore;
    public float initShadowValue;
    public float atk;
    public float hp;
    public float pDef;
    public float mDef;
    public float atkWill1;
    /// <summary>
    /// Chance that a monster at shadow level 1 loses its turn; the subclasses compare a uniform
    /// Random.Range(0f, 1f) draw against it.
    /// </summary>
    public float scareProb;
    public float atkProbPlus;
    public float shaValReq2;
    public float atkPlus2;
    public float defPlus2;
    public float atkWill2;
    public float shaValReq3;
    public float atkPlus3;
    public float defPlus3;
    public float atkWill3;
    /// <summary>
    /// Created after ReadMonsterData, so the loader never touches them.
    /// </summary>
    public List<string> buffList;
    public List<string> skillList;

    public Monster(string hardness, string name, int monsterLevel, int mapLevel)
    {
        this.name = name;
        this.mapLevel = mapLevel;
        this.monsterLevel = monsterLevel;
        ReadMonsterData(hardness, name, monsterLevel);
        buffList = new List<string>();
        skillList = new List<string>();
    }

    private void ReadMonsterData(string hardness, string name, int level)
    {
        string xmlPath = "";
        string monsterType = "";
        // An unrecognised hardness matches no case, so no file is chosen and no stat is loaded.
        switch (hardness)
        {
            case "Normal":
                // One file per difficulty under StreamingAssets, with a root element named after
                // it; for example Boss reads BossMonsterData.xml with root BossMonster.
                xmlPath = Application.streamingAssetsPath + "/GameData/NormalMonsterData.xml";
                monsterType = "NormalMonster";
                break;
            case "Advanced":
                xmlPath = Application.streamingAssetsPath + "/GameData/AdvancedMonsterData.xml";
                monsterType = "AdvancedMonster";
                break;
            case "Boss":
                xmlPath = Application.streamingAssetsPath + "/GameData/BossMonsterData.xml";
                monsterType = "BossMonster";
                break;
            default:
                break;
        }

        if (File.Exists(xmlPath))
        {
            XmlDocument xmlFile = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities the file refers to.
            xmlFile.XmlResolver = null;
            xmlFile.Load(xmlPath);
            // The root element must be named monsterType; a bare name selected from the document
            // matches only the root.
            XmlNode xmlRoot = xmlFile.SelectSingleNode(monsterType);
            XmlNodeList xmlNodeList = xmlRoot.ChildNodes;

            // Expected shape: root, then one element per monster name, then Lv1, Lv2 and so on,
            // each holding stat elements. If a name or level appears twice, every copy is read and
            // later values overwrite earlier ones.
            foreach (XmlNode monster in xmlNodeList)
            {
                if (monster.Name == name)
                {
                    foreach (XmlNode itemName in monster)
                    {
                        if (itemName.Name == "Lv" + level)
                        {
                            foreach (XmlNode item in itemName)
                            {
                                switch (item.Name)
                                {
                                    case "MaxShaVal":
                                        // The data is read in the invariant culture, so a decimal
                                        // comma locale reads values like "1.5" as written.
                                        this.maxShadowValue = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "ShaValRestore":
                                        this.shaValRestore = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "InitShaVal":
                                        this.initShadowValue = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "Atk":
                                        // float.Parse throws a FormatException on non-numeric
                                        // text, which ends the constructor with that exception.
                                        this.atk = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "Hp":
                                        this.hp = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "Pdef":
                                        this.pDef = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "Mdef":
                                        this.mDef = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "AtkWill1":
                                        this.atkWill1 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "ScareProb":
                                        this.scareProb = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "AtkProbPlus":
                                        this.atkProbPlus = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "ShaValReq2":
                                        this.shaValReq2 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "AtkPlus2":
                                        this.atkPlus2 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "DefPlus2":
                                        this.defPlus2 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "AtkWill2":
                                        this.atkWill2 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "ShaValReq3":
                                        this.shaValReq3 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "AtkPlus3":
                                        this.atkPlus3 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "DefPlus3":
                                        this.defPlus3 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;
                                    case "AtkWill3":
                                        this.atkWill3 = float.Parse(item.InnerText, CultureInfo.InvariantCulture);
                                        break;

                                    // Unknown elements are logged and skipped, so extra data in
                                    // the file does not stop loading.
                                    default:
                                        Debug.Log("Unseen attribute: " + item.Name);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Static, so it cannot be overridden; calling Monster.AiBehaviour runs this empty body
    /// whatever the current monster's type.
    /// </summary>
    public static void AiBehaviour()
    {

    }

}
