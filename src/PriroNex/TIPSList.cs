/*
 * Holds hint rows of content, a value and a type string, serialized as a list and indexed into an
 * Id-keyed dictionary after each load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriroNex
{
	[System.Serializable]
	public class TIPSlist
	{
		public int Id;
		public string Content;
		public int TIPSValue;
		public string type;
	}
	public class TIPSlistSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,TIPSlist> DicTIPSlists = new Dictionary<int, TIPSlist>();
		public List<TIPSlist> mTIPSlists = new List<TIPSlist>();

		public TIPSlist GetTIPSlistData(int id)
		{
			TIPSlist tIPSlist = null;
			// Returns null when no hint has this id.
			DicTIPSlists.TryGetValue(id, out tIPSlist);
			return tIPSlist;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DicTIPSlists.Clear();

            TIPSlist tIPSlist = null;
			for (int i = 0; i < mTIPSlists.Count; ++i)
			{
                tIPSlist = mTIPSlists[i];
                // A repeated Id makes Add throw and leaves the dictionary partly filled.
                DicTIPSlists.Add(tIPSlist.Id, tIPSlist);

			}
        }
	}
}
