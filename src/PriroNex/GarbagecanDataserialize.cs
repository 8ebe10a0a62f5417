/*
 * Stores GarbagecanData rows as a list Unity can serialize and, after every load, copies them into
 * a dictionary keyed by Id, since Unity does not serialize dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;


namespace PriroNex
{
	public class GarbagecanDataSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,GarbagecanData> DicGarbagecanDatas = new Dictionary<int, GarbagecanData>();
		public List<GarbagecanData> mGarbagecanDatas = new List<GarbagecanData>();

		public GarbagecanData GetGarbagecanDataData(int id)
		{
			GarbagecanData garbagecanData = null;
			// TryGetValue leaves the value null on a miss, so an unknown id returns null.
			DicGarbagecanDatas.TryGetValue(id, out garbagecanData);
			return garbagecanData;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DicGarbagecanDatas.Clear();

            GarbagecanData garbagecanData = null;
			for (int i = 0; i < mGarbagecanDatas.Count; ++i)
			{
                garbagecanData = mGarbagecanDatas[i];
                DicGarbagecanDatas.Add(garbagecanData.Id, garbagecanData);

			}
        }
	}
}
