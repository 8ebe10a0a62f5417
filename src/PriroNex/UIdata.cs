/*
 * Holds screen rows with a name and a UILevel, serialized as a list and indexed by Id into a
 * dictionary that is rebuilt after each deserialize.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriroNex
{
	[System.Serializable]
	public class UIData
	{
		public int Id;
		public string Name;
		public int UILevel;
	}
	public class UIDataSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,UIData> DicUIDatas = new Dictionary<int, UIData>();
		public List<UIData> mUIDatas = new List<UIData>();

		public UIData GetUIDataData(int id)
		{
			UIData uIData = null;
			// Missing ids return null rather than throwing.
			DicUIDatas.TryGetValue(id, out uIData);
			return uIData;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DicUIDatas.Clear();

            UIData uIData = null;
			for (int i = 0; i < mUIDatas.Count; ++i)
			{
                uIData = mUIDatas[i];
                DicUIDatas.Add(uIData.Id, uIData);

			}
        }
	}
}
