/*
 * Defines one tutorial step row, covering the screen type, describe text and hand animation
 * options, and a table that rebuilds an Id-keyed dictionary from its serialized list after load.
 */
using System.Collections.Generic;
using UnityEngine;


namespace PriroNex
{
	[System.Serializable]
	public class GuideData
	{
		public int Id;
		public string Remarks;
		public int UIType;
		public bool DescribeCanOnClick;
		public int DescribeType;
		public string Describe;
		public bool IsHand;
		public int HandAnimType;
	}
	public class GuideDataSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int, GuideData> DicGuideDatas = new Dictionary<int, GuideData>();
		public List<GuideData> mGuideDatas = new List<GuideData>();

		public GuideData GetGuideDataData(int id)
		{
			GuideData guideData = null;
			// Returns null for an id with no row, so callers must check before using the step.
			DicGuideDatas.TryGetValue(id, out guideData);
			return guideData;
		}
		public void OnBeforeSerialize()
		{
		}

		public void OnAfterDeserialize()
		{
			DicGuideDatas.Clear();

            GuideData guideData = null;
			for (int i = 0; i < mGuideDatas.Count; ++i)
			{
                guideData = mGuideDatas[i];
				DicGuideDatas.Add(guideData.Id, guideData);

			}
		}
	}
}
