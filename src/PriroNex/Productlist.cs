/*
 * Defines a product row with the same fields as ProductData, linking building, garbage can, cost,
 * value, time and unlock level, and a table that serializes the rows as a list and rebuilds an
 * Id-keyed dictionary from them after load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriroNex
{
	[System.Serializable]
	public class Productlist
	{
		public int Id;
		public string ProductName;
		public int BuildingId;
		public string BuildingName;
		public int GarbageCanId;
		public string GarbageCanName;
		public int ProductCost;
		public int ProductValue;
		public int TimeRequired;
		public int UnLockLevel;
		public int SpriteEnableResourceID;
	}
	public class ProductlistSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,Productlist> DicProductlists = new Dictionary<int, Productlist>();
		public List<Productlist> mProductlists = new List<Productlist>();

		public Productlist GetProductlistData(int id)
		{
			Productlist productlist = null;
			// Unknown ids yield null because TryGetValue resets the out value to its default.
			DicProductlists.TryGetValue(id, out productlist);
			return productlist;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DicProductlists.Clear();

            Productlist productlist = null;
			for (int i = 0; i < mProductlists.Count; ++i)
			{
                productlist = mProductlists[i];
                DicProductlists.Add(productlist.Id, productlist);

			}
        }
	}
}
