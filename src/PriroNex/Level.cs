/*
 * Keeps level rows in a serialized list mirrored into an Id-keyed dictionary, and maps an
 * experience total to a level Id by scanning Scope thresholds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriroNex
{
	[System.Serializable]
	public class Level
	{
		public int Id;
		public int Scope;
		public List<int> CreateBuildingList;
		public string CreateBuildingName;
		public List<int> CreateProductList;
		public string CreateProductName;
		public string UpgradeBuildingList;
		public string UpgradeBuildingName;
	}
	public class LevelSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,Level> DicLevels = new Dictionary<int, Level>();
		public List<Level> mLevels = new List<Level>();

		public Level GetLevelData(int id)
		{
			Level level = null;
			DicLevels.TryGetValue(id, out level);
			return level;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DicLevels.Clear();

            Level level = null;
			for (int i = 0; i < mLevels.Count; ++i)
			{
                level = mLevels[i];
                DicLevels.Add(level.Id, level);

			}
        }
		/// <summary>
		/// Expects mLevels sorted by rising Scope and returns the Id of the first row whose Scope
		/// exceeds exp, or the last Id once exp reaches the last Scope. With Scopes 0,100,300 and
		/// Ids 1,2,3: exp 50 gives 2, 150 gives 3, 300 gives 3; with fewer than two rows the loop
		/// never runs and 1 is returned.
		/// </summary>
		public int GetLevel(int exp)
		{
			int retLevel = 1;
			for (int i = mLevels.Count - 1; i >= 1; --i)
			{
				if (i == mLevels.Count - 1 && exp >= mLevels[i].Scope)
				{
					retLevel = mLevels[i].Id;
				}

				if (exp < mLevels[i].Scope && exp >= mLevels[i - 1].Scope)
				{
					retLevel = mLevels[i].Id;
					break;
				}
			}
			return retLevel;
		}
	}
}
