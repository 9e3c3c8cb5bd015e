/*
 * Builds the first map level when the scene starts: it gives each active object tagged Room a Room
 * model, rolls random types for all rooms but Start and Boss until each type's minimum count is
 * met, and sets each room image's sprite by type. It then links three rows of eight rooms from
 * Start to Boss, adds 3 to 4 random forward links and 1 to 2 back links between rows, and draws
 * each link as a rotated UI Image under father. The rooms reach BattleHandler before linking,
 * because linking looks them up there by name.
 */
using UnityEngine;

public class MapGenerator : MonoBehaviour
{
    /// <summary>
    /// Parent of every generated line; room local positions are copied into its local space, so
    /// rooms and lines need the same parent coordinate space.
    /// </summary>
    public GameObject father;

    //Number of spawning based on type of rooms
    public int maxSpringRoomNum = 3;
    /// <summary>
    /// Maxima stop GetRandomType from choosing a type once reached, and minima make MapLevel1
    /// reroll the whole map; the maxima must add up to at least the number of randomly typed rooms
    /// (30 by default) or GetRandomType never returns.
    /// </summary>
    public int maxSpecialRoomNum = 5;
    public int maxNormalBattleRoomNum = 15;
    public int maxAdvancedBattleRoomNum = 7;
    public int minSpringRoomNum = 1;
    public int minSpecialRoomNum = 2;
    public int minNormalBattleRoomNum = 10;
    public int minAdvancedBattleRoomNum = 4;

    //Probability of rooms to spawn
    public float springRoomProb = 0.15f;
    /// <summary>
    /// A draw gives Spring on [0, 0.15], Special up to 0.30, AdvancedBattle up to 0.50 and
    /// NormalBattle for the rest.
    /// </summary>
    public float specialRoomProb = 0.15f;
    public float advancedBattleRoomProb = 0.2f;
    public float normalBattleRoomProb = 0.5f;
    /// <summary>
    /// Counts lines drawn so far; it names each line and sets its sibling index, and being static
    /// it outlives this component, which is why Start zeroes it.
    /// </summary>
    public static int lineNum = 0;

    //Room type storage
    private Room[] roomArray;
    /// <summary>
    /// The tagged room objects and their Room models share indexes, since roomArray is built from
    /// level1Rooms in order.
    /// </summary>
    private GameObject[] level1Rooms;

    //Sprite for room types
    public Sprite[] sprites;

    //temp variable
    private float rand;
    /// <summary>
    /// Scratch names of the current link's endpoints, shared by LinkLevel1Rooms and
    /// RandomLinkLevel1Rooms.
    /// </summary>
    private string tempFrom = "";
    private string tempTo = "";

    /// <summary>
    /// Per-type counts for the current roll, raised by GetRandomType and reset at each MapLevel1
    /// attempt.
    /// </summary>
    public int havingSpringRoomNum;
    public int havingSpecialRoomNum;
    public int havingNormalBattleRoomNum;
    public int havingAdvancedBattleRoomNum;

    private void Start()
    {
        // Must run before linking: LinkLevel1Rooms looks rooms up through
        // BattleHandler.BH_Lv1Rooms, which MapLevel1 fills.
        MapLevel1();
        // The line count is static, so it starts again for each new map.
        lineNum = 0;
        LinkLevel1Rooms();

        // Needs a tagged room named exactly Start, which linking also requires.
        BattleHandler.playerCurrentRoom = BattleHandler.GetLv1Room("Start");
        Debug.Log("Player current in: " + BattleHandler.playerCurrentRoom.GetRoomName());

        PlayerInfoHandler.ReadLevelData(PlayerInfoHandler.playerStageLevel);
        // A current hp of 0 is treated as unset and replaced by full hp; any other value carries
        // over from earlier play.
        PlayerInfoHandler.currPlayerHp = PlayerInfoHandler.currPlayerHp == 0 ? PlayerInfoHandler.GetPlayerHp() : PlayerInfoHandler.currPlayerHp;

        PlayerInfoHandler.RefreshCornerInfoBox();
    }


    void MapLevel1()
    {
        // Returns only active objects with the tag; each Room takes its object's name, and those
        // names drive every later lookup.
        level1Rooms = GameObject.FindGameObjectsWithTag("Room");
        roomArray = new Room[level1Rooms.Length];

        //create array of rooms
        for (int i = 0; i < roomArray.Length; i++)
        {
            roomArray[i] = new Room(level1Rooms[i].name);
        }

        //Store the level1 room array into BattleHandler
        BattleHandler.BH_Lv1Rooms = roomArray;

        bool decided = false;
        // Whole-map retry: counts restart at zero and every non-fixed room is rerolled until all
        // four minima hold at once, so with the defaults at least 17 rooms must be typed here.
        while (!decided)
        {
            havingSpringRoomNum = 0;
            havingSpecialRoomNum = 0;
            havingAdvancedBattleRoomNum = 0;
            havingNormalBattleRoomNum = 0;

            //set room type
            foreach (Room room in roomArray)
            {
                if (room.GetRoomName() == "Start")
                {
                    room.SetRoomType("Start");
                }
                else if (room.GetRoomName() == "Boss")
                {
                    room.SetRoomType("Boss");
                }
                else
                    room.SetRoomType(GetRandomType());
            }

            if (havingSpringRoomNum >= minSpringRoomNum && havingSpecialRoomNum >= minSpecialRoomNum && havingNormalBattleRoomNum >= minNormalBattleRoomNum && havingAdvancedBattleRoomNum >= minAdvancedBattleRoomNum)
            {
                decided = true;
            }
        }

        // Sprite indexes: 1 Spring, 2 Special, 3 AdvancedBattle, 4 NormalBattle, 5 Start, 6 Boss;
        // 0, 7 and 8 are line sprites, so sprites needs at least 9 entries.
        foreach (Room room in roomArray)
        {
            switch (room.GetRoomType())
            {
                case "Spring":
                    SearchRoom(level1Rooms, room.GetRoomName()).GetComponent<UnityEngine.UI.Image>().sprite = sprites[1];
                    break;

                case "Special":
                    SearchRoom(level1Rooms, room.GetRoomName()).GetComponent<UnityEngine.UI.Image>().sprite = sprites[2];
                    break;

                case "AdvancedBattle":
                    SearchRoom(level1Rooms, room.GetRoomName()).GetComponent<UnityEngine.UI.Image>().sprite = sprites[3];
                    break;

                case "NormalBattle":
                    SearchRoom(level1Rooms, room.GetRoomName()).GetComponent<UnityEngine.UI.Image>().sprite = sprites[4];
                    break;

                case "Start":
                    SearchRoom(level1Rooms, room.GetRoomName()).GetComponent<UnityEngine.UI.Image>().sprite = sprites[5];
                    break;

                case "Boss":
                    SearchRoom(level1Rooms, room.GetRoomName()).GetComponent<UnityEngine.UI.Image>().sprite = sprites[6];
                    break;

                default:
                    Debug.Log("No Room Type: " + room.GetRoomName());
                    break;
            }
        }
    }

    /// <summary>
    /// Linear search by object name; the first match wins and null comes back when none matches.
    /// </summary>
    GameObject SearchRoom(GameObject[] goArray, string roomName)
    {
        foreach (GameObject go in goArray)
        {
            if (go.name == roomName)
            {
                return go;
            }
        }
        return null;
    }

    /// <summary>
    /// Draws until a type below its maximum comes up; a full type is redrawn rather than replaced,
    /// which keeps the remaining types' relative odds. Example: 0.25 falls in (0.15, 0.30] and
    /// gives Special if fewer than 5 exist.
    /// </summary>
    string GetRandomType()
    {
        float springEnd = springRoomProb;
        float specialEnd = springRoomProb + specialRoomProb;
        float advancedEnd = springRoomProb + specialRoomProb + advancedBattleRoomProb;
        bool decided = false;
        string type = "";

        while (!decided)
        {
            rand = UnityEngine.Random.Range(0f, 1f);
            if (rand <= springEnd)
            {
                type = "Spring";
                if (havingSpringRoomNum < maxSpringRoomNum)
                {
                    havingSpringRoomNum += 1;
                    decided = true;
                }
                else
                {
                    continue;
                }
            }
            else if (rand <= specialEnd)
            {
                type = "Special";
                if (havingSpecialRoomNum < maxSpecialRoomNum)
                {
                    havingSpecialRoomNum += 1;
                    decided = true;
                }
                else
                {
                    continue;
                }
            }
            else if (rand <= advancedEnd)
            {
                type = "AdvancedBattle";
                if (havingAdvancedBattleRoomNum < maxAdvancedBattleRoomNum)
                {
                    havingAdvancedBattleRoomNum += 1;
                    decided = true;
                }
                else
                {
                    continue;
                }
            }
            else
            {
                type = "NormalBattle";
                if (havingNormalBattleRoomNum < maxNormalBattleRoomNum)
                {
                    havingNormalBattleRoomNum += 1;
                    decided = true;
                }
                else
                {
                    continue;
                }
            }
        }
        return type;
    }

    void LinkLevel1Rooms()
    {
        // Fixed spine: each row links Start to Room{row}_1, then each column to the next up to
        // Room{row}_8, then Room{row}_8 to Boss, giving 27 links drawn with line type 0.
        for (int row = 1; row <= 3; row++)
        {
            for (int col = 1; col <= 9; col++)
            {
                //Link from which room to which room
                if (col == 9)
                {
                    tempTo = "Boss";
                }
                else
                {
                    tempTo = string.Format("Room{0}_{1}", row, col);
                }

                if (col == 1)
                {
                    tempFrom = "Start";
                }
                else if (col == 9)
                {
                    // Both branches name the previous column, so column 9 links from Room{row}_8
                    // to Boss.
                    tempFrom = string.Format("Room{0}_{1}", row, col - 1);
                }
                else
                {
                    tempFrom = string.Format("Room{0}_{1}", row, col - 1);
                }

                //link the room
                BattleHandler.GetLv1Room(tempFrom).AddLinkingRoom(BattleHandler.GetLv1Room(tempTo));
                GenerateLine(tempFrom, tempTo, 0);
            }
        }

        // Random links are added after the spine, so their lines take higher sibling indexes.
        RandomLinkLevel1Rooms();
    }

    void RandomLinkLevel1Rooms()
    {
        //random add 3-4 lines
        int numOfLine = Random.Range(3, 5);

        // Integer Random.Range excludes its upper bound, so numOfLine above is 3 or 4.
        int[] fromRow = new int[numOfLine];
        int[] fromCol = new int[numOfLine];
        int[] toRow = new int[numOfLine];
        int[] toCol = new int[numOfLine];

        for (int i = 0; i < numOfLine; i++)
        {
            //row from 1-3
            fromRow[i] = UnityEngine.Random.Range(1, 4);
            //col form 1-7
            fromCol[i] = UnityEngine.Random.Range(1, 8);

            // Rows 1 and 3 cross to row 2 and row 2 redraws until it gets 1 or 3, so each random
            // forward link joins adjacent rows.
            switch (fromRow[i])
            {
                case 1:
                    toRow[i] = 2;
                    break;
                case 2:
                    do
                    {
                        toRow[i] = UnityEngine.Random.Range(1, 4);
                    } while (toRow[i] == fromRow[i]);
                    break;
                case 3:
                    toRow[i] = 2;
                    break;
                default:
                    break;
            }

            // Target column is the same column or up to two further, redrawn when past 8. Example:
            // fromCol 7 draws from 7, 8 and 9 and keeps 7 or 8.
            do
            {
                toCol[i] = UnityEngine.Random.Range(fromCol[i], fromCol[i] + 3);
            } while (toCol[i] > 8);
        }

        //join lines
        for (int i = 0; i < numOfLine; i++)
        {
            tempFrom = string.Format("Room{0}_{1}", fromRow[i], fromCol[i]);
            tempTo = string.Format("Room{0}_{1}", toRow[i], toCol[i]);

            // Forward links go through AddLinkingRoom like the spine, but are drawn with sprite 7.
            BattleHandler.GetLv1Room(tempFrom).AddLinkingRoom(BattleHandler.GetLv1Room(tempTo));
            GenerateLine(tempFrom, tempTo, 1);
        }

        //another back transmit room
        numOfLine = Random.Range(1, 3);

        // Back links start in columns 2 to 8, so an earlier column always exists to land on.
        fromRow = new int[numOfLine];
        fromCol = new int[numOfLine];
        toRow = new int[numOfLine];
        toCol = new int[numOfLine];

        for (int i = 0; i < numOfLine; i++)
        {
            //row from 1-3
            fromRow[i] = UnityEngine.Random.Range(1, 4);
            //col form 2-8
            fromCol[i] = UnityEngine.Random.Range(2, 9);

            // Unlike forward links, rows 1 and 3 may also reach each other, so a back link can
            // skip the middle row.
            switch (fromRow[i])
            {
                case 1:
                    toRow[i] = UnityEngine.Random.Range(2, 4);  //2-3                 
                    break;
                case 2:
                    do
                    {
                        toRow[i] = UnityEngine.Random.Range(1, 4);  //1-3
                    } while (toRow[i] == fromRow[i]);
                    break;
                case 3:
                    toRow[i] = UnityEngine.Random.Range(1, 3);  //1-2
                    break;
                default:
                    break;
            }

            // Target is one to five columns back, redrawn while below 1. Example: fromCol 3 draws
            // from -2 to 2 and keeps 1 or 2.
            do
            {
                toCol[i] = UnityEngine.Random.Range(fromCol[i] - 5, fromCol[i]);
            } while (toCol[i] < 1);
        }

        //join lines
        for (int i = 0; i < numOfLine; i++)
        {
            tempFrom = string.Format("Room{0}_{1}", fromRow[i], fromCol[i]);
            tempTo = string.Format("Room{0}_{1}", toRow[i], toCol[i]);

            // Back links are stored with AddLinkingBackRoom instead of AddLinkingRoom and drawn
            // with sprite 8.
            BattleHandler.GetLv1Room(tempFrom).AddLinkingBackRoom(BattleHandler.GetLv1Room(tempTo));
            GenerateLine(tempFrom, tempTo, 2);
        }
    }

    /// <summary>
    /// Draws a link as a thin Image pivoted at its left middle, placed on room1, turned toward
    /// room2 and stretched to their distance, so its far end lands on room2; a lineType other than
    /// 0, 1 or 2 leaves it without a sprite.
    /// </summary>
    void GenerateLine(string room1Name, string room2Name,int lineType)
    {
        //Create game object
        GameObject imgObj = new GameObject("ScriptGeneratedLine" + lineNum, typeof(CanvasRenderer), typeof(UnityEngine.UI.Image));
        switch (lineType)
        {
            case 0:
                imgObj.GetComponent<UnityEngine.UI.Image>().sprite = sprites[0];
                break;
            case 1:
                imgObj.GetComponent<UnityEngine.UI.Image>().sprite = sprites[7];
                break;
            case 2:
                imgObj.GetComponent<UnityEngine.UI.Image>().sprite = sprites[8];  
                break;
        }


        //Set RectTransform of imgObj
        RectTransform rect = imgObj.GetComponent<RectTransform>();
        // A left-edge pivot makes rotation and width grow from room1's centre instead of from the
        // image's middle.
        rect.pivot = new Vector2(0, 0.5f);

        //Add image to father object, and set initial position at the first room
        imgObj.transform.SetParent(father.transform);

        // Find returns only active objects, so both rooms must be active and uniquely named.
        GameObject room1 = GameObject.Find(room1Name);
        GameObject room2 = GameObject.Find(room2Name);

        // SetParent above keeps the world transform, so localScale may have been adjusted to
        // father's scale; it is set back to one further down.
        imgObj.transform.localPosition = room1.transform.localPosition;

        //Calculate difference between the two rooms' positions
        float dx = Mathf.Abs(room2.transform.localPosition.x - room1.transform.localPosition.x);
        // Absolute offsets give the acute angle atan(dy/dx); the quadrant cases below turn it into
        // the direction from room1 to room2 in degrees from +x. Example: room2 100 right and 100
        // down gives -45, and 100 left and 100 up gives 135.
        float dy = Mathf.Abs(room2.transform.localPosition.y - room1.transform.localPosition.y);

        //Calculate angle of rotation
        float rotAngle = 0;

        //cal rotAngle by quadrant
        if((room2.transform.localPosition.y - room1.transform.localPosition.y) <= 0)
        {
            if ((room2.transform.localPosition.x - room1.transform.localPosition.x) <= 0)
            {
                // A purely vertical offset makes dy/dx infinite and its Atan 90 degrees, so
                // vertical links still come out at -90 or 90.
                rotAngle = -1 * (180 - Mathf.Atan(dy / dx) * 180 / Mathf.PI);
            }
            else
            {
                rotAngle = -1 * Mathf.Atan(dy / dx) * 180 / Mathf.PI;
            }
        }
        else
        {
            if ((room2.transform.localPosition.x - room1.transform.localPosition.x) <= 0)
            {
                rotAngle = 180 - Mathf.Atan(dy / dx) * 180 / Mathf.PI;
            }
            else
            {
                rotAngle = Mathf.Atan(dy / dx) * 180 / Mathf.PI;
            }
            
        }

        imgObj.transform.localRotation = Quaternion.AngleAxis(rotAngle, Vector3.forward);

        //Calculate distance between the two rooms
        float dis = Mathf.Sqrt(dy * dy + dx * dx);
        // Width is the centre-to-centre distance, for example about 141.4 for 100 right and 100
        // down; height is fixed at 10.
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, dis);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 10);
        //Prevent size error
        imgObj.transform.localScale = Vector3.one;
        // Lines take the first sibling slots under father in creation order, and Unity UI draws
        // earlier siblings first, so later siblings are drawn over them.
        imgObj.transform.SetSiblingIndex(lineNum);
        lineNum++;
    }
}
