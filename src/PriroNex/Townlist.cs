/*
 * Keeps town names by id: the rows are serialized as a list and copied into a dictionary after
 * deserialization, because Unity does not serialize dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriroNex
{
	[System.Serializable]
	public class Townlist
	{
		public int Id;
		public string TownName;
	}
	public class TownlistSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,Townlist> DicTownlists = new Dictionary<int, Townlist>();
		public List<Townlist> mTownlists = new List<Townlist>();

		public Townlist GetTownlistData(int id)
		{
			Townlist townlist = null;
			// Yields null for an id with no town row.
			DicTownlists.TryGetValue(id, out townlist);
			return townlist;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DicTownlists.Clear();

            Townlist townlist = null;
			for (int i = 0; i < mTownlists.Count; ++i)
			{
                townlist = mTownlists[i];
                // Ids must be unique or Add throws.
                DicTownlists.Add(townlist.Id, townlist);

			}
        }
	}
}
