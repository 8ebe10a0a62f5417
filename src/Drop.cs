/*
 * Lets the mouse drag objects on the canDrag layers: a left press whose ray hits one selects it
 * and records its screen depth and its offset from the cursor, then each frame while the button is
 * held it follows the cursor at that depth, and releasing the button ends the drag.
 */
using UnityEngine;

public class Drop : MonoBehaviour
{
    public Transform dragGameObject;
    public Transform StartParent;
    public LayerMask canDrag;
    public LayerMask canDrag2;
    Vector3 offset;
    public bool isClickCube;
    public Vector3 targetScreenPoint;
    Ray ray;
    RaycastHit hitInfo;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && CheckGameObject())
        {
            dragGameObject.parent = StartParent;
            // Measured at the object's own depth, so the object keeps its place relative to the
            // cursor instead of jumping onto it.
            offset = dragGameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, targetScreenPoint.z));
        }

        if (isClickCube)
        {
            Vector3 targetScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.targetScreenPoint.z);
            Vector3 targetMouseWorldPoint = Camera.main.ScreenToWorldPoint(targetScreenPoint);
            dragGameObject.position = targetMouseWorldPoint + offset;
        }

        if (Input.GetMouseButtonUp(0))
        {
            isClickCube = false;
        }

    }

    bool CheckGameObject()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;//记录了我们射线的碰撞检测信息

        //如果玩家的鼠标的射线碰撞到了物体，返回true
        if (Physics.Raycast(ray, out hitInfo, 10000f, canDrag.value))
        {
            //将isClickCube设置为true这样才能进行Update函数中的拖动
            isClickCube = true;
            //同时这样做也能跟随鼠标拖动！
            dragGameObject = hitInfo.collider.gameObject.transform;
            // Its z is the object's distance in front of the camera, reused as the drag depth.
            targetScreenPoint = Camera.main.WorldToScreenPoint(dragGameObject.position);

            return true;
        }
        else
        {
            return false;
        }
    }
}
