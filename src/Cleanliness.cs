using UnityEngine;
using UnityEngine.UI;

public class Cleanliness : MonoBehaviour
{
    public Button btn_Explain;//卫生度的解释按钮
    public Image Image_Explain;//卫生度的Image
    public Text num;//进度条数值文本
    bool explainShown;//bool开关 ， 用来隐藏和关闭文本区
    public int percent = 20;//传递数值


    public static Cleanliness instance;

    private void Awake()
    {
        instance = this;

    }
    // Start is called before the first frame update
    void Start()
    {
        if (!PlayerPrefs.HasKey("Clean_Num"))
        {
            PlayerPrefs.SetInt("Clean_Num", 20);
        }
        //解释按钮 ， 创建点击解释事件
        btn_Explain.onClick.AddListener(OnClickBtn);
        //加载数值逻辑 。 数值为 pp里的 Clean_Num
        num.text = PlayerPrefs.GetInt("Clean_Num").ToString();
    }

    // Update is called once per frame
    void Update()
    {

    }

    //点击后的方法
    public void OnClickBtn()
    {
        //按一次开，在按一次，关上。
        explainShown = !explainShown;
        Image_Explain.gameObject.SetActive(explainShown);
    }

    //生成卫生度增加1的方法
    public void Cleanliness_Num()
    {
        percent = PlayerPrefs.GetInt("Clean_Num");
        if (percent < 100)
        {
            percent++;
            PlayerPrefs.SetInt("Clean_Num", percent);

        }
        num.text = percent.ToString();

    }
}
