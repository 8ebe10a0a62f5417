/*
 * Sets the object's material to a fixed starting colour, then uses a DOTween yoyo loop to fade its
 * alpha to 0.2 and back every half second, endlessly.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 辉光高光shader上的插件　实现材质发光闪烁
/// </summary>
public class ColorShine : MonoBehaviour
{
    //材质
    public Material Material;
    // Start is called before the first frame update
    void Start()
    {
        // Renderer.material returns this renderer's own instance, so the fade does not affect
        // other objects that share the material.
        Material = GetComponent<MeshRenderer>().material;
        Material.color = new Color(1, 0.9215686f, 0.01568628f, 0.7f);//初始化颜色
        Material.DOFade(0.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
