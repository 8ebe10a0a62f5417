using UnityEngine;

public class ChanPinJieShaoPanel : BaseView
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Input.mousePosition;
    }
}
