/*
 * Holds the ranking-tier table, which is built into the code as a JSON array of 35 entries, and
 * provides lookups over it. LoadJson must run first. It wraps the array text under an "Items" key
 * and parses it through FromJson and the private Wrapper into the shared static items array; later
 * calls do nothing. GetCarLevel then scans that array by id, and each loaded entry can compute its
 * own score with LevelScore.
 */
using UnityEngine;

[System.Serializable]
public class CarLevelItem
{
	[UnityEngine.SerializeField]
	public string grade;  //赛车段位

	[UnityEngine.SerializeField]
	public int id;        //赛车id

	[UnityEngine.SerializeField]
	public int icon;      //赛车图标(段位)

	[UnityEngine.SerializeField]
	public float aiprobability;  //ai概率

	[UnityEngine.SerializeField]
	public int upgrade;  //升级pk or 继续保持

	[UnityEngine.SerializeField]
	public string font;  //字体颜色

	[UnityEngine.SerializeField]
	public string outline; //描边颜色

	/// <summary>
	/// Stays null until LoadJson runs. Every caller shares it, so replacing or editing it changes
	/// what GetCarLevel returns everywhere.
	/// </summary>
	public static CarLevelItem[] items;
	public static void LoadJson()
	{

		// Makes repeated calls cheap and keeps the first parsed array; to reload, items must first
		// be set back to null.
		if (items != null) return;
		// JsonUtility cannot parse a top-level JSON array, so the array is wrapped as the value of
		// an "Items" key that matches Wrapper's field name.
		string newJson = "{\"Items\":" + jsonContent + "}";
        items = FromJson<CarLevelItem>(newJson);
	}

	public static T[] FromJson<T>(string json)
	{
		// The array is filled only when Wrapper's field name matches the key in the JSON text.
		Wrapper<T> wrapper = UnityEngine.JsonUtility.FromJson<Wrapper<T>>(json);
		return wrapper.Items;
	}

    /// <summary>
    /// 根据赛车等级获取配置数据
    /// </summary>
    /// <param name="id">赛车等级id</param>
    /// <returns></returns>
    public static CarLevelItem GetCarLevel(int id)
    {
        // Returns null when LoadJson has not been called, so callers must handle null both for
        // that case and for an unknown id.
        if (items == null) return null;
		for (var i = 0; i < items.Length; i++)
		{
			// Linear scan over the loaded entries; when ids repeat, the first matching entry is
			// returned.
			if(items[i].id == id)
			{
				return items[i];
			}
		}
		return null;
    }

	/// <summary>
	/// 段位对应的分数
	/// </summary>
	public int LevelScore()
	{
		// Starts at 30 and rises by 15 per id: id 1 gives 30, id 6 gives 30 + 5 × 15 = 105, and id
		// 35 gives 540. Only this entry's id is used, not the table.
		return 30 + (id - 1) * 15;
	}

	[System.Serializable]
	private class Wrapper<T>
	{
		/// <summary>
		/// Must stay named Items to match the key that LoadJson adds around the array.
		/// </summary>
		public T[] Items;
	}

	/// <summary>
	/// Thirty-five entries, five per tier across seven tiers. Edits here take effect only if made
	/// before the first LoadJson call.
	/// </summary>
	private static string jsonContent = "[{\"id\":1,\"grade\":\"Copper 5\",\"icon\":1,\"aiprobability\":0.1,\"upgrade\":0,\"font\":\"233,117,37\",\"outline\":\"138,80,48\"},{\"id\":2,\"grade\":\"Copper 4\",\"icon\":1,\"aiprobability\":0.12,\"upgrade\":0,\"font\":\"233,117,37\",\"outline\":\"138,80,48\"},{\"id\":3,\"grade\":\"Copper 3\",\"icon\":1,\"aiprobability\":0.14,\"upgrade\":0,\"font\":\"233,117,37\",\"outline\":\"138,80,48\"},{\"id\":4,\"grade\":\"Copper 2\",\"icon\":1,\"aiprobability\":0.16,\"upgrade\":0,\"font\":\"233,117,37\",\"outline\":\"138,80,48\"},{\"id\":5,\"grade\":\"Copper 1\",\"icon\":1,\"aiprobability\":0.18,\"upgrade\":0,\"font\":\"233,117,37\",\"outline\":\"138,80,48\"},{\"id\":6,\"grade\":\"Silver 5\",\"icon\":2,\"aiprobability\":0.2,\"upgrade\":1,\"font\":\"127,172,204\",\"outline\":\"48,90,138\"},{\"id\":7,\"grade\":\"Silver 4\",\"icon\":2,\"aiprobability\":0.22,\"upgrade\":0,\"font\":\"127,172,204\",\"outline\":\"48,90,138\"},{\"id\":8,\"grade\":\"Silver 3\",\"icon\":2,\"aiprobability\":0.24,\"upgrade\":0,\"font\":\"127,172,204\",\"outline\":\"48,90,138\"},{\"id\":9,\"grade\":\"Silver 2\",\"icon\":2,\"aiprobability\":0.26,\"upgrade\":0,\"font\":\"127,172,204\",\"outline\":\"48,90,138\"},{\"id\":10,\"grade\":\"Silver 1\",\"icon\":2,\"aiprobability\":0.28,\"upgrade\":0,\"font\":\"127,172,204\",\"outline\":\"48,90,138\"},{\"id\":11,\"grade\":\"Gold 5\",\"icon\":3,\"aiprobability\":0.3,\"upgrade\":1,\"font\":\"248,183,3\",\"outline\":\"160,74,11\"},{\"id\":12,\"grade\":\"Gold 4\",\"icon\":3,\"aiprobability\":0.32,\"upgrade\":0,\"font\":\"248,183,3\",\"outline\":\"160,74,11\"},{\"id\":13,\"grade\":\"Gold 3\",\"icon\":3,\"aiprobability\":0.34,\"upgrade\":0,\"font\":\"248,183,3\",\"outline\":\"160,74,11\"},{\"id\":14,\"grade\":\"Gold 2\",\"icon\":3,\"aiprobability\":0.36,\"upgrade\":0,\"font\":\"248,183,3\",\"outline\":\"160,74,11\"},{\"id\":15,\"grade\":\"Gold 1\",\"icon\":3,\"aiprobability\":0.38,\"upgrade\":0,\"font\":\"248,183,3\",\"outline\":\"160,74,11\"},{\"id\":16,\"grade\":\"Platinum5\",\"icon\":4,\"aiprobability\":0.4,\"upgrade\":1,\"font\":\"237,245,255\",\"outline\":\"79,92,160\"},{\"id\":17,\"grade\":\"Platinum4\",\"icon\":4,\"aiprobability\":0.42,\"upgrade\":0,\"font\":\"237,245,255\",\"outline\":\"79,92,160\"},{\"id\":18,\"grade\":\"Platinum3\",\"icon\":4,\"aiprobability\":0.44,\"upgrade\":0,\"font\":\"237,245,255\",\"outline\":\"79,92,160\"},{\"id\":19,\"grade\":\"Platinum2\",\"icon\":4,\"aiprobability\":0.46,\"upgrade\":0,\"font\":\"237,245,255\",\"outline\":\"79,92,160\"},{\"id\":20,\"grade\":\"Platinum1\",\"icon\":4,\"aiprobability\":0.48,\"upgrade\":0,\"font\":\"237,245,255\",\"outline\":\"79,92,160\"},{\"id\":21,\"grade\":\"Diamond 5\",\"icon\":5,\"aiprobability\":0.5,\"upgrade\":1,\"font\":\"1,196,252\",\"outline\":\"79,92,160\"},{\"id\":22,\"grade\":\"Diamond 4\",\"icon\":5,\"aiprobability\":0.52,\"upgrade\":0,\"font\":\"1,196,252\",\"outline\":\"79,92,160\"},{\"id\":23,\"grade\":\"Diamond 3\",\"icon\":5,\"aiprobability\":0.54,\"upgrade\":0,\"font\":\"1,196,252\",\"outline\":\"79,92,160\"},{\"id\":24,\"grade\":\"Diamond 2\",\"icon\":5,\"aiprobability\":0.56,\"upgrade\":0,\"font\":\"1,196,252\",\"outline\":\"79,92,160\"},{\"id\":25,\"grade\":\"Diamond 1\",\"icon\":5,\"aiprobability\":0.58,\"upgrade\":0,\"font\":\"1,196,252\",\"outline\":\"79,92,160\"},{\"id\":26,\"grade\":\"Master 5\",\"icon\":6,\"aiprobability\":0.6,\"upgrade\":1,\"font\":\"253,244,81\",\"outline\":\"229,102,18\"},{\"id\":27,\"grade\":\"Master 4\",\"icon\":6,\"aiprobability\":0.62,\"upgrade\":0,\"font\":\"253,244,81\",\"outline\":\"229,102,18\"},{\"id\":28,\"grade\":\"Master 3\",\"icon\":6,\"aiprobability\":0.64,\"upgrade\":0,\"font\":\"253,244,81\",\"outline\":\"229,102,18\"},{\"id\":29,\"grade\":\"Master 2\",\"icon\":6,\"aiprobability\":0.66,\"upgrade\":0,\"font\":\"253,244,81\",\"outline\":\"229,102,18\"},{\"id\":30,\"grade\":\"Master 1\",\"icon\":6,\"aiprobability\":0.68,\"upgrade\":0,\"font\":\"253,244,81\",\"outline\":\"229,102,18\"},{\"id\":31,\"grade\":\"Challenger5\",\"icon\":7,\"aiprobability\":0.7,\"upgrade\":1,\"font\":\"220,81,255\",\"outline\":\"133,35,170\"},{\"id\":32,\"grade\":\"Challenger4\",\"icon\":7,\"aiprobability\":0.72,\"upgrade\":0,\"font\":\"220,81,255\",\"outline\":\"133,35,170\"},{\"id\":33,\"grade\":\"Challenger3\",\"icon\":7,\"aiprobability\":0.74,\"upgrade\":0,\"font\":\"220,81,255\",\"outline\":\"133,35,170\"},{\"id\":34,\"grade\":\"Challenger2\",\"icon\":7,\"aiprobability\":0.76,\"upgrade\":0,\"font\":\"220,81,255\",\"outline\":\"133,35,170\"},{\"id\":35,\"grade\":\"Challenger1\",\"icon\":7,\"aiprobability\":0.78,\"upgrade\":0,\"font\":\"220,81,255\",\"outline\":\"133,35,170\"}]";
}
