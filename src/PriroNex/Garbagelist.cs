/*
 * Defines one garbage row with type, difficulty and two resource ids, plus a table that serializes
 * the rows as a list and rebuilds an Id-keyed dictionary from it once Unity finishes
 * deserializing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriroNex
{
	[System.Serializable]
	public class Garbagelist
	{
		public int Id;
		public string GarbageName;
		public int GarbageType;
		public string Description;
		public int Difficulty;
		public int ResourceID;
		public int Resource3DID;
	}
	public class GarbagelistSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,Garbagelist> DicGarbagelists = new Dictionary<int, Garbagelist>();
		public List<Garbagelist> mGarbagelists = new List<Garbagelist>();

		public Garbagelist GetGarbagelistData(int id)
		{
			Garbagelist garbagelist = null;
			DicGarbagelists.TryGetValue(id, out garbagelist);
			return garbagelist;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DicGarbagelists.Clear();

            Garbagelist garbagelist = null;
			for (int i = 0; i < mGarbagelists.Count; ++i)
			{
                garbagelist = mGarbagelists[i];
                // Dictionary.Add throws on a repeated Id, which stops the rebuild partway, so
                // every Id in the list must be unique.
                DicGarbagelists.Add(garbagelist.Id, garbagelist);

			}
        }
	}
}
