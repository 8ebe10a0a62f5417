/*
 * Holds product rows, each tying a building and a garbage can to a cost, value, time and unlock
 * level, in a serialized list mirrored into an Id-keyed dictionary after load. Besides id lookup
 * it builds per-building lists ordered by unlock level.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PriroNex
{
	[System.Serializable]
	public class ProductData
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
	public class ProductDataSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,ProductData> DicProductDatas = new Dictionary<int, ProductData>();
		public List<ProductData> mProductDatas = new List<ProductData>();

		public ProductData GetProductDataData(int id)
		{
			ProductData productData = null;
			DicProductDatas.TryGetValue(id, out productData);
			return productData;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DicProductDatas.Clear();

            ProductData productData = null;
			for (int i = 0; i < mProductDatas.Count; ++i)
			{
                productData = mProductDatas[i];
                DicProductDatas.Add(productData.Id, productData);

			}
        }
       /// <summary>
       /// Scans the whole list on each call and returns a fresh list, empty when no row matches, so
       /// callers may modify it freely.
       /// </summary>
       public List<ProductData> GetListByBuildingID(int buildingid)
        {
            List<ProductData> retlist = new List<ProductData>();
            for (int i = 0; i < mProductDatas.Count; ++i)
            {
                if (mProductDatas[i].BuildingId == buildingid)
                {
                    retlist.Add(mProductDatas[i]);
                }
            }
            // List.Sort is not stable, so rows sharing an UnLockLevel may come back in any order.
            retlist.Sort(SortList);
            return retlist;
        }
        /// <summary>
        /// Ascending by UnLockLevel: a row at level 2 sorts before one at level 5.
        /// </summary>
        int SortList(ProductData a, ProductData b)
        {
            if(a.UnLockLevel < b.UnLockLevel)
            {
                return -1;
            }else if (a.UnLockLevel == b.UnLockLevel)
            {
                return 0;
            }
           return 1;
        }
    }
}
