/*
 * Click handler that plays the coin sound and adds 1,000,000 money through GameManager.
 */
using UnityEngine;

public class million : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void OnClickBnt_Jia_Qian()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ChangJing_jinbi);

        GameManager.Instance.AddMoney(1000000);

    }
}
