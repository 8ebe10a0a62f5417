/*
 * Defines one garbage-can row (id, name and a max/min value pair) and a table that keeps rows in a
 * serialized list and rebuilds an Id-keyed dictionary from it after each deserialize.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriroNex
{
	[System.Serializable]
	public class Garbagecanlist
	{
		public int Id;
		public string GarbageCanName;
		public int GarbageCanValueMax;
		public int GarbageCanValueMin;
	}
	public class GarbagecanlistSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,Garbagecanlist> DicGarbagecanlists = new Dictionary<int, Garbagecanlist>();
		public List<Garbagecanlist> mGarbagecanlists = new List<Garbagecanlist>();

		public Garbagecanlist GetGarbagecanlistData(int id)
		{
			Garbagecanlist garbagecanlist = null;
			DicGarbagecanlists.TryGetValue(id, out garbagecanlist);
			return garbagecanlist;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // Cleared first because the callback can run again on the same object, and leftover
            // keys would make Add throw.
            DicGarbagecanlists.Clear();

            Garbagecanlist garbagecanlist = null;
			for (int i = 0; i < mGarbagecanlists.Count; ++i)
			{
                garbagecanlist = mGarbagecanlists[i];
                DicGarbagecanlists.Add(garbagecanlist.Id, garbagecanlist);

			}
        }
	}
}
