using UnityEngine;
using UnityEngine.UI;
public class ChinarSlider : MonoBehaviour
{
    public Slider slider;
    public Text text;
    public Text text_ZDZ;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    // --- slider组件的最大值增加100
    public void OnCLickZeng_ZUiDA()
    {
        slider.maxValue += 100;
        text_ZDZ.text = slider.maxValue.ToString();
    }

    public void OnCLick()
    {

    }
}
