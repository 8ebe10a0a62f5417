/*
 * UI test behaviour that on Awake starts an asynchronous Addressables load of a building prefab.
 * When the load completes, it places one instance at the world origin. It also holds a 1.2× yo-yo
 * scale pulse for btnScale and a completion handler that puts a loaded sprite into mImage.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

public class TestCui : MonoBehaviour
{
    public Button btnScale;
    public Transform targetTran;
    private AsyncOperationHandle<Sprite> spriteHandle;
    private AsyncOperationHandle<Object> handle;

    [SerializeField] private Image mImage;
    private void Awake()
    {
        handle = Addressables.LoadAssetAsync<Object>("Prefabs/Building/ShiLaJiDuiFeiChang_level1");
        // The instance is created only inside this handler, after the load finishes.
        handle.Completed += (loaded) => {
            GameObject building = Instantiate(loaded.Result) as GameObject;
            building.transform.position = Vector3.zero;
        };
    }

    private void OnDestroy()
    {
        Addressables.Release(handle);
    }

    void OnClickScale()
    {
        btnScale.transform.DOScale(Vector3.one * 1.2f, .2f).SetLoops(2, LoopType.Yoyo);
    }

    private void LoadCompleted(AsyncOperationHandle<Sprite> loaded)
    {
        mImage.sprite = loaded.Result;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnBecameVisible()
    {

    }

    private void OnBecameInvisible()
    {

    }
}
