/*
 * Draws a UI line between two room objects. It creates an Image with sprites[0], parents it to the
 * Canvas and places it at the first room. It then rotates the line toward the second room and sets
 * its width to the distance between them. The static lineNum gives each generated object a unique
 * name across instances.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class LineTest : MonoBehaviour
{
    private GameObject father;
    public static int lineNum = 0;
    public Sprite[] sprites;//0是线；1是节点图片
    // Start is called before the first frame update
    void Start()
    {
        father = GameObject.Find("Canvas");
    }

    //room1和room2是房间对象的名称，如"Room_1"
    private void GenerateLine(string room1Name, string room2Name)
    { 
        GameObject lineObj = new GameObject("ScriptGeneratedLine" + lineNum, typeof(CanvasRenderer), typeof(Image));
        lineNum++;
        lineObj.GetComponent<Image>().sprite = sprites[0];

        var rectTr = lineObj.GetComponent<RectTransform>();
        //锚点设置为左中心，的确挺方便的...
        rectTr.pivot = new Vector2(0, 0.5f);
        //挂到Canvas下，处于房间的下一层级
        lineObj.transform.SetParent(father.transform);
        var room1Obj = GameObject.Find(room1Name);
        var room2Obj = GameObject.Find(room2Name);
        //生成线条起点就位置
        lineObj.transform.localPosition = room1Obj.transform.localPosition; 
        //计算x、y差，以及斜率和角度
        float xOffset = Mathf.Abs(room2Obj.transform.localPosition.x - room1Obj.transform.localPosition.x);
        float yOffset = Mathf.Abs(room2Obj.transform.localPosition.y - room1Obj.transform.localPosition.y);
        float angle = 0;
        // The quadrant picks the angle from the absolute offsets. Example: room2 at (-30, 40) from
        // room1 is up-left, giving 180 - atan(40/30) = 126.87 degrees. A vertical line has an x
        // offset of 0, so atan of infinity gives 90 degrees.
        if(room2Obj.transform.localPosition.y - room1Obj.transform.localPosition.y <= 0 )
        {
            if(room2Obj.transform.localPosition.x - room1Obj.transform.localPosition.x <= 0) //room2在room1的左下
            {
                angle = -1 * (180 - Mathf.Atan(yOffset / xOffset) * Mathf.Rad2Deg);
            }
            else//room2在room1右下
            {
                angle = -1 * Mathf.Atan(yOffset / xOffset) * Mathf.Rad2Deg;
            }
        }
        else
        {   
            if(room2Obj.transform.localPosition.x - room1Obj.transform.localPosition.x <= 0 ) //room2在room1左上
            {
                angle = 180 - Mathf.Atan(yOffset / xOffset) * Mathf.Rad2Deg;
            }
            else//room2在room1右上
            {
                angle = Mathf.Atan(yOffset / xOffset) * Mathf.Rad2Deg;
            }
        }
        lineObj.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        // For the example above, the length is sqrt(40*40 + 30*30) = 50.
        float lineLength = Mathf.Sqrt(yOffset * yOffset + xOffset * xOffset);
        //设置长度
        rectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lineLength);
        rectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40);
        //处理布局问题
        rectTr.localScale = Vector3.one;
    }


}
