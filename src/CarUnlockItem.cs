/*
 * Holds the car unlock table, which is built into the code as a JSON array of 23 entries, and
 * looks entries up by id. LoadJson must run once before any lookup. It fills the shared items
 * array by wrapping the array text under an "Items" key, and repeat calls leave the array
 * unchanged. GetCarUnlockItemIndex finds an entry's position and returns int.MaxValue when nothing
 * is loaded or no id matches; GetCarUnlockItem turns that result into an entry or null.
 */
using UnityEngine;

[System.Serializable]
public class CarUnlockItem
{
    [UnityEngine.SerializeField]
    public int id;

    [UnityEngine.SerializeField]
    public int unlocktype;

    [UnityEngine.SerializeField]
    public int condition;

    [UnityEngine.SerializeField]
    public string statement;

    [UnityEngine.SerializeField]
    public int sort;

    [UnityEngine.SerializeField]
    public int gold;

    public static CarUnlockItem[] items;
    public static void LoadJson()
    {

        if (items != null) return;
        // JsonUtility cannot parse a top-level array, so the text is wrapped under the "Items" key
        // that Wrapper reads.
        string newJson = "{\"Items\":" + jsonContent + "}";
        items = FromJson<CarUnlockItem>(newJson);
    }

    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = UnityEngine.JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    /// <summary>
    /// 根据车的解锁等级获得对应的配置
    /// </summary>
    /// <param name="id">车的解锁等级</param>
    /// <returns></returns>
    public static CarUnlockItem GetCarUnlockItem(int id)
    {
        int index = GetCarUnlockItemIndex(id);
        // int.MaxValue means not found, so this check must stay in step with the value
        // GetCarUnlockItemIndex returns.
        if (index == int.MaxValue) return null;
        return items[index];
    }

    /// <summary>
    /// 根据车的解锁等级获得对应的下标
    /// </summary>
    /// <param name="id">车的解锁等级</param>
    /// <returns></returns>
    public static int GetCarUnlockItemIndex(int id)
    {
        // The not-found value is int.MaxValue, not -1, so callers must compare against
        // int.MaxValue before indexing items.
        if (items == null) return int.MaxValue;
            for (var i = 0; i < items.Length; i++)
            {
                // The first matching id wins. In the built-in table the position is id - 1, so id
                // 4 gives 3.
                if(items[i].id == id)
                {
                    return i;
                }
            }
        return int.MaxValue; 
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        /// <summary>
        /// Must stay named Items to match the key that LoadJson wraps around the array.
        /// </summary>
        public T[] Items;
    }

    private static string jsonContent = "[{\"id\":1,\"unlocktype\":0,\"condition\":null,\"statement\":\"\",\"sort\":1,\"gold\":0},{\"id\":2,\"unlocktype\":3,\"condition\":null,\"statement\":\"Watch a Video to Unlock\",\"sort\":5,\"gold\":0},{\"id\":3,\"unlocktype\":2,\"condition\":14,\"statement\":\"Reach Ranking Gold 2 to Unlock\",\"sort\":8,\"gold\":0},{\"id\":4,\"unlocktype\":1,\"condition\":5000,\"statement\":\"5000 Coins to Unlock\",\"sort\":12,\"gold\":0},{\"id\":5,\"unlocktype\":1,\"condition\":1000,\"statement\":\"1000 Coins to Unlock\",\"sort\":6,\"gold\":0},{\"id\":6,\"unlocktype\":3,\"condition\":null,\"statement\":\"Watch a Video to Unlock\",\"sort\":9,\"gold\":0},{\"id\":7,\"unlocktype\":3,\"condition\":null,\"statement\":\"Watch a Video to Unlock\",\"sort\":11,\"gold\":0},{\"id\":8,\"unlocktype\":1,\"condition\":2000,\"statement\":\"2000 Coins to Unlock\",\"sort\":10,\"gold\":0},{\"id\":9,\"unlocktype\":2,\"condition\":6,\"statement\":\"Reach Ranking Silver 5 to Unlock\",\"sort\":7,\"gold\":0},{\"id\":10,\"unlocktype\":2,\"condition\":10,\"statement\":\"Reach Ranking Silver 1 to Unlock\",\"sort\":13,\"gold\":0},{\"id\":11,\"unlocktype\":0,\"condition\":null,\"statement\":\"\",\"sort\":2,\"gold\":0},{\"id\":12,\"unlocktype\":0,\"condition\":null,\"statement\":\"\",\"sort\":3,\"gold\":0},{\"id\":13,\"unlocktype\":0,\"condition\":null,\"statement\":\"\",\"sort\":4,\"gold\":0},{\"id\":14,\"unlocktype\":1,\"condition\":12000,\"statement\":\"12000 Coins to Unlock\",\"sort\":15,\"gold\":1},{\"id\":15,\"unlocktype\":1,\"condition\":25000,\"statement\":\"25000 Coins to Unlock\",\"sort\":18,\"gold\":1},{\"id\":16,\"unlocktype\":1,\"condition\":17500,\"statement\":\"17500 Coins to Unlock\",\"sort\":16,\"gold\":1},{\"id\":17,\"unlocktype\":2,\"condition\":35,\"statement\":\"Reach Ranking Challenger 1 to Unlock\",\"sort\":23,\"gold\":1},{\"id\":18,\"unlocktype\":1,\"condition\":45000,\"statement\":\"45000 Coins to Unlock\",\"sort\":21,\"gold\":1},{\"id\":19,\"unlocktype\":3,\"condition\":null,\"statement\":\"Watch a Video to Unlock\",\"sort\":19,\"gold\":1},{\"id\":20,\"unlocktype\":2,\"condition\":20,\"statement\":\"Reach Ranking Platinum 1 to Unlock\",\"sort\":17,\"gold\":1},{\"id\":21,\"unlocktype\":1,\"condition\":10000,\"statement\":\"10000 Coins to Unlock\",\"sort\":14,\"gold\":1},{\"id\":22,\"unlocktype\":2,\"condition\":30,\"statement\":\"Reach Ranking Master 1 to Unlock\",\"sort\":22,\"gold\":1},{\"id\":23,\"unlocktype\":2,\"condition\":25,\"statement\":\"Reach Ranking Diamond 1 to Unlock\",\"sort\":20,\"gold\":1}]";
}
