/*
 * Parses a fixed JSON array of name and country records, embedded as a string, into one shared
 * static array of CarInfoItem objects the first time LoadJson is called. Each parsed record also
 * carries per-instance state: a kill tally, a player flag, and the time the tally last changed.
 * LoadJson wraps the raw array text in an object under an "Items" key and passes it to the generic
 * FromJson helper. FromJson deserializes through Unity's JsonUtility into the private Wrapper type
 * and returns its array. The static items field is the shared state: it stays null until LoadJson
 * succeeds and is not rebuilt afterwards, so every reader sees the same instances and any tallies
 * written to them. Nothing here loads the data on its own, so code that reads items must call
 * LoadJson first.
 */
using System;
using UnityEngine;

/// <summary>
/// The Serializable attribute lets JsonUtility build CarInfoItem elements inside the wrapper's
/// array. It fills the fields whose names match JSON keys exactly and case-sensitively. Since the
/// embedded text only has Name and Country keys, those are the only fields taken from the data; the
/// others keep their initial values.
/// </summary>
[System.Serializable]
public class CarInfoItem
{
	/// <summary>
	/// Filled from the "Name" key of each JSON object. The data repeats names across entries, so
	/// Name cannot be used as a unique key for looking up an item.
	/// </summary>
	[SerializeField]
	public string Name;
	/// <summary>
	/// Filled from the "Country" integer of each JSON object. This class attaches no meaning to the
	/// value; in the embedded data, entries sharing a value sit next to each other in runs.
	/// </summary>
	[SerializeField]
	public int Country;

	/// <summary>
	/// Shared result of LoadJson, with elements in the same order as the JSON array, so index i is
	/// the i-th object in jsonContent. Elements are class instances, so a tally changed through one
	/// reference is seen by every other holder for the life of the program. Because the field is
	/// public and writable, assigning any non-null array before LoadJson runs makes LoadJson skip
	/// parsing entirely.
	/// </summary>
	public static CarInfoItem[] items;

	/// <summary>
	/// Backing store for killed. It is private and lacks SerializeField, so parsing never writes
	/// it, and every item starts with a tally of 0.
	/// </summary>
	private int m_killed = 0;
	/// <summary>
	/// Kill tally for this entry; reading it returns the backing field unchanged, while writing it
	/// also updates the timestamp.
	/// </summary>
	public int killed
	{
		get{return m_killed;}
		// Every assignment stamps lastUpdateKillTime with the local DateTime.Now, even if the
		// value is unchanged. For example, killed = killed leaves the count as is but moves the
		// time forward, and killed++ performs one get and one set, so it bumps the count by one
		// and stamps the time once.
		set{m_killed = value;lastUpdateKillTime = DateTime.Now;}
	}
	/// <summary>
	/// The embedded JSON has no isPlayer key and nothing in this class sets it, so every parsed
	/// item starts as false.
	/// </summary>
	public bool isPlayer;
	/// <summary>
	/// Holds the default DateTime value until killed is first assigned. It is public, so it can
	/// also be written directly without touching the tally, which would break the link between the
	/// two.
	/// </summary>
	public DateTime lastUpdateKillTime;

	/// <summary>
	/// Builds items from jsonContent only on the first call; later calls return at once and keep
	/// the existing instances and their tallies.
	/// </summary>
	public static void LoadJson() {
		
		// The test is only for null, so an empty array assigned earlier also counts as loaded. If
		// parsing throws, items stays null because the assignment below never runs, and the next
		// call tries again.
		if(items != null) return;
		// JsonUtility.FromJson expects an object at the top level, not a bare array. The text
		// becomes {"Items":[ ...the entries... ]}, and the key must match the Wrapper field name
		// Items exactly for the array to be read.
		string newJson = "{\"Items\":" + jsonContent + "}";
		// Assigns only after FromJson has fully returned, so other code never sees a partly built
		// array.
		items = CarInfoItem.FromJson<CarInfoItem>(newJson);
	}

	/// <summary>
	/// Works for any element type JsonUtility can fill, as long as the JSON is an object whose
	/// "Items" key holds the array. For example, {"Items":[{"Name":"A","Country":2}]} with T as
	/// CarInfoItem gives a one-element array whose Name is "A" and Country is 2. Malformed text
	/// makes JsonUtility throw, and the exception passes straight out to the caller.
	/// </summary>
	public static T[] FromJson<T>(string json) {
		
		// Wrapper is private and nested, so only code inside CarInfoItem can name it. That is why
		// this helper lives here rather than in a general utility.
		CarInfoItem.Wrapper<T> wrapper = UnityEngine.JsonUtility.FromJson<CarInfoItem.Wrapper<T>>(json);
		// Returns the wrapper's own array reference; the wrapper object itself is discarded.
		return wrapper.Items;
	}

	/// <summary>
	/// The attribute marks the wrapper for Unity serialization so its Items field is mapped during
	/// FromJson.
	/// </summary>
	[Serializable]
	// Make a container to wrap the array, since Unity can't handle arrays on their own
	private class Wrapper<T>{
		/// <summary>
		/// The field name is the JSON key the data must use. If it is renamed without changing the
		/// "Items" string built in LoadJson, or the other way round, the array is not read from the
		/// text.
		/// </summary>
		public T[] Items;
	}

	/// <summary>
	/// Source data for LoadJson, built by joining string pieces into a single JSON array of
	/// objects, each with a Name string and a Country integer. When editing, keep the escaped
	/// quotes, end every element but the last with a comma, and close the final piece with the
	/// bracket, or the parse throws. The position of an entry here becomes its index in items. Some
	/// entries reuse the same Name, including runs of identical "Player" entries, so no entry
	/// should be found by name alone.
	/// </summary>
	private static string jsonContent="["+
	"{\"Name\":\"Juliet\",\"Country\":1},"+
	"{\"Name\":\"Andrea Connor\",\"Country\":1},"+
	"{\"Name\":\"Peg\",\"Country\":1},"+
	"{\"Name\":\"Zombie.\",\"Country\":1},"+
	"{\"Name\":\"Autumn\",\"Country\":1},"+
	"{\"Name\":\"Marcus Eaton\",\"Country\":1},"+
	"{\"Name\":\"Linda Bach\",\"Country\":1},"+
	"{\"Name\":\"Jay\",\"Country\":1},"+
	"{\"Name\":\"Florence\",\"Country\":1},"+
	"{\"Name\":\"Kelvin\",\"Country\":1},"+
	"{\"Name\":\"Oscar\",\"Country\":1},"+
	"{\"Name\":\"Elizabeth\",\"Country\":1},"+
	"{\"Name\":\"Vanessa\",\"Country\":1},"+
	"{\"Name\":\"Bryce\",\"Country\":1},"+
	"{\"Name\":\"Sun\",\"Country\":1},"+
	"{\"Name\":\"Lena Gill\",\"Country\":1},"+
	"{\"Name\":\"Audrey\",\"Country\":1},"+
	"{\"Name\":\"Gilbert\",\"Country\":1},"+
	"{\"Name\":\"PortgaDAce\",\"Country\":1},"+
	"{\"Name\":\"Alice\",\"Country\":1},"+
	"{\"Name\":\"Lesley Katte\",\"Country\":1},"+
	"{\"Name\":\"Lewis\",\"Country\":1},"+
	"{\"Name\":\"Emotiona\",\"Country\":1},"+
	"{\"Name\":\"Sana\",\"Country\":1},"+
	"{\"Name\":\"Harry Jim\",\"Country\":1},"+
	"{\"Name\":\"Swift\",\"Country\":1},"+
	"{\"Name\":\"Felix\",\"Country\":1},"+
	"{\"Name\":\"Asakawa Koutarou\",\"Country\":1},"+
	"{\"Name\":\"David Lear\",\"Country\":1},"+
	"{\"Name\":\"Alva Finn\",\"Country\":1},"+
	"{\"Name\":\"Monster\",\"Country\":1},"+
	"{\"Name\":\"Tommy\",\"Country\":1},"+
	"{\"Name\":\"Jill\",\"Country\":1},"+
	"{\"Name\":\"Curme\",\"Country\":1},"+
	"{\"Name\":\"#NAME?\",\"Country\":1},"+
	"{\"Name\":\"Elva Bray\",\"Country\":1},"+
	"{\"Name\":\"Emily\",\"Country\":1},"+
	"{\"Name\":\"Stone\",\"Country\":1},"+
	"{\"Name\":\"wolf\",\"Country\":1},"+
	"{\"Name\":\"Despair\",\"Country\":1},"+
	"{\"Name\":\"Salome\",\"Country\":1},"+
	"{\"Name\":\"Ella\",\"Country\":1},"+
	"{\"Name\":\"Leighton\",\"Country\":1},"+
	"{\"Name\":\"Summery\",\"Country\":1},"+
	"{\"Name\":\"Rita Lucia\",\"Country\":1},"+
	"{\"Name\":\"Vera\",\"Country\":1},"+
	"{\"Name\":\"Kristin\",\"Country\":1},"+
	"{\"Name\":\"Lightsaber\",\"Country\":1},"+
	"{\"Name\":\"Kathleen\",\"Country\":1},"+
	"{\"Name\":\"Leonard\",\"Country\":1},"+
	"{\"Name\":\"Benny Johnson\",\"Country\":1},"+
	"{\"Name\":\"Elsa\",\"Country\":1},"+
	"{\"Name\":\"Cook\",\"Country\":1},"+
	"{\"Name\":\"Maria\",\"Country\":1},"+
	"{\"Name\":\"Osborn\",\"Country\":1},"+
	"{\"Name\":\"Dale\",\"Country\":1},"+
	"{\"Name\":\"Gustave\",\"Country\":1},"+
	"{\"Name\":\"Baptiste\",\"Country\":1},"+
	"{\"Name\":\"Sally Walkle\",\"Country\":1},"+
	"{\"Name\":\"Emma\",\"Country\":1},"+
	"{\"Name\":\"Byron\",\"Country\":1},"+
	"{\"Name\":\"Wallace\",\"Country\":1},"+
	"{\"Name\":\"Violet\",\"Country\":1},"+
	"{\"Name\":\"A.C.\",\"Country\":1},"+
	"{\"Name\":\"Dickens\",\"Country\":1},"+
	"{\"Name\":\"Sarah\",\"Country\":1},"+
	"{\"Name\":\"Perry\",\"Country\":1},"+
	"{\"Name\":\"Maxine\",\"Country\":1},"+
	"{\"Name\":\"Carrie\",\"Country\":1},"+
	"{\"Name\":\"Blue\",\"Country\":1},"+
	"{\"Name\":\"Kitty\",\"Country\":1},"+
	"{\"Name\":\"Growl\",\"Country\":1},"+
	"{\"Name\":\"Ian Philip\",\"Country\":1},"+
	"{\"Name\":\"Yvette\",\"Country\":1},"+
	"{\"Name\":\"Tammy Eddie\",\"Country\":1},"+
	"{\"Name\":\"LinHaoyu\",\"Country\":1},"+
	"{\"Name\":\"Antidote.\",\"Country\":1},"+
	"{\"Name\":\"Moon\",\"Country\":1},"+
	"{\"Name\":\"Emotion\",\"Country\":1},"+
	"{\"Name\":\"Raglia\",\"Country\":1},"+
	"{\"Name\":\"Andy Ben\",\"Country\":1},"+
	"{\"Name\":\"Marguerite\",\"Country\":1},"+
	"{\"Name\":\"Anesthesia\",\"Country\":1},"+
	"{\"Name\":\"Monster\",\"Country\":1},"+
	"{\"Name\":\"Otis Grant\",\"Country\":1},"+
	"{\"Name\":\"Corner\",\"Country\":1},"+
	"{\"Name\":\"Vampir\",\"Country\":1},"+
	"{\"Name\":\"Sweetie\",\"Country\":1},"+
	"{\"Name\":\"Hale Bird\",\"Country\":1},"+
	"{\"Name\":\"Isabel?\",\"Country\":1},"+
	"{\"Name\":\"Esaki Shigeki\",\"Country\":1},"+
	"{\"Name\":\"== pamper?\",\"Country\":1},"+
	"{\"Name\":\"Justin\",\"Country\":1},"+
	"{\"Name\":\"Existence\",\"Country\":1},"+
	"{\"Name\":\"Tears\",\"Country\":1},"+
	"{\"Name\":\"Nina\",\"Country\":1},"+
	"{\"Name\":\"Herman\",\"Country\":1},"+
	"{\"Name\":\"Jeanne\",\"Country\":1},"+
	"{\"Name\":\"Serious\",\"Country\":1},"+
	"{\"Name\":\"Miss Chen\",\"Country\":1},"+
	"{\"Name\":\"Lily\",\"Country\":1},"+
	"{\"Name\":\"Bombasti\",\"Country\":1},"+
	"{\"Name\":\"Bewitch\",\"Country\":1},"+
	"{\"Name\":\"McQueen\",\"Country\":1},"+
	"{\"Name\":\"Dana Davy\",\"Country\":1},"+
	"{\"Name\":\"Berthe\",\"Country\":1},"+
	"{\"Name\":\"Antidote.\",\"Country\":1},"+
	"{\"Name\":\"Olive\",\"Country\":1},"+
	"{\"Name\":\"Gissing\",\"Country\":1},"+
	"{\"Name\":\"Soldoros\",\"Country\":1},"+
	"{\"Name\":\"fine\",\"Country\":1},"+
	"{\"Name\":\"Silvia\",\"Country\":1},"+
	"{\"Name\":\"Oliver\",\"Country\":1},"+
	"{\"Name\":\"Te Fuir\",\"Country\":1},"+
	"{\"Name\":\"betray\",\"Country\":1},"+
	"{\"Name\":\"Tuttle\",\"Country\":1},"+
	"{\"Name\":\"fairy\",\"Country\":1},"+
	"{\"Name\":\"Bess\",\"Country\":1},"+
	"{\"Name\":\"Uda Keita\",\"Country\":1},"+
	"{\"Name\":\"Oscar\",\"Country\":1},"+
	"{\"Name\":\"Tempted\",\"Country\":1},"+
	"{\"Name\":\"Robin Parker\",\"Country\":1},"+
	"{\"Name\":\"Doyle\",\"Country\":1},"+
	"{\"Name\":\"Cora\",\"Country\":1},"+
	"{\"Name\":\"Daphne\",\"Country\":1},"+
	"{\"Name\":\"Milo\",\"Country\":1},"+
	"{\"Name\":\"Dutt\",\"Country\":1},"+
	"{\"Name\":\"Smollett\",\"Country\":1},"+
	"{\"Name\":\"Phil\",\"Country\":1},"+
	"{\"Name\":\"minoz\",\"Country\":1},"+
	"{\"Name\":\"Jeff Anna\",\"Country\":1},"+
	"{\"Name\":\"Hazel\",\"Country\":1},"+
	"{\"Name\":\"Monica\",\"Country\":1},"+
	"{\"Name\":\"Ruskin\",\"Country\":1},"+
	"{\"Name\":\"Alva\",\"Country\":1},"+
	"{\"Name\":\"Maud\",\"Country\":1},"+
	"{\"Name\":\"Madman\",\"Country\":1},"+
	"{\"Name\":\"Rob\",\"Country\":1},"+
	"{\"Name\":\"Greg Rusk\",\"Country\":1},"+
	"{\"Name\":\"Rusk\",\"Country\":1},"+
	"{\"Name\":\"Miranda\",\"Country\":1},"+
	"{\"Name\":\"Dale\",\"Country\":1},"+
	"{\"Name\":\"Jim\",\"Country\":1},"+
	"{\"Name\":\"Jim Child\",\"Country\":1},"+
	"{\"Name\":\"Sophie Cook\",\"Country\":1},"+
	"{\"Name\":\"Vito Walter\",\"Country\":1},"+
	"{\"Name\":\"Julie\",\"Country\":1},"+
	"{\"Name\":\"Dorothea\",\"Country\":1},"+
	"{\"Name\":\"Meroy\",\"Country\":1},"+
	"{\"Name\":\"Daisy\",\"Country\":1},"+
	"{\"Name\":\"Funk\",\"Country\":1},"+
	"{\"Name\":\"Empress\",\"Country\":1},"+
	"{\"Name\":\"Christina\",\"Country\":1},"+
	"{\"Name\":\"Field\",\"Country\":1},"+
	"{\"Name\":\"Rossetti\",\"Country\":1},"+
	"{\"Name\":\"Kelly\",\"Country\":1},"+
	"{\"Name\":\"Eva\",\"Country\":1},"+
	"{\"Name\":\"John Maynard\",\"Country\":1},"+
	"{\"Name\":\"Annabelle\",\"Country\":1},"+
	"{\"Name\":\"Joyce\",\"Country\":1},"+
	"{\"Name\":\"Anne\",\"Country\":1},"+
	"{\"Name\":\"Housman\",\"Country\":1},"+
	"{\"Name\":\"Emotional?\",\"Country\":1},"+
	"{\"Name\":\"Iris Wilde\",\"Country\":1},"+
	"{\"Name\":\"Little Corot\",\"Country\":1},"+
	"{\"Name\":\"Tobias\",\"Country\":1},"+
	"{\"Name\":\"Keira\",\"Country\":1},"+
	"{\"Name\":\"Root\",\"Country\":1},"+
	"{\"Name\":\"Yedda\",\"Country\":1},"+
	"{\"Name\":\"Resurgam\",\"Country\":1},"+
	"{\"Name\":\"Paddy\",\"Country\":1},"+
	"{\"Name\":\"Swift\",\"Country\":1},"+
	"{\"Name\":\"Pearl Grote\",\"Country\":1},"+
	"{\"Name\":\"April\",\"Country\":1},"+
	"{\"Name\":\"stronger\",\"Country\":1},"+
	"{\"Name\":\"Jay\",\"Country\":1},"+
	"{\"Name\":\"Armani\",\"Country\":1},"+
	"{\"Name\":\"David\",\"Country\":1},"+
	"{\"Name\":\"Tina\",\"Country\":1},"+
	"{\"Name\":\"Sherry\",\"Country\":1},"+
	"{\"Name\":\"Groomsman\",\"Country\":1},"+
	"{\"Name\":\"Kitty Nelson\",\"Country\":1},"+
	"{\"Name\":\"Stone\",\"Country\":1},"+
	"{\"Name\":\"Wade Carey\",\"Country\":1},"+
	"{\"Name\":\"Dwight Alsop\",\"Country\":1},"+
	"{\"Name\":\"William Clark\",\"Country\":1},"+
	"{\"Name\":\"Excuses.\",\"Country\":1},"+
	"{\"Name\":\"Will\",\"Country\":1},"+
	"{\"Name\":\"Nancy\",\"Country\":1},"+
	"{\"Name\":\"Lizzie\",\"Country\":1},"+
	"{\"Name\":\"Toland\",\"Country\":1},"+
	"{\"Name\":\"Betray\",\"Country\":1},"+
	"{\"Name\":\"Donahue\",\"Country\":1},"+
	"{\"Name\":\"Gucci\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Player\",\"Country\":1},"+
	"{\"Name\":\"Vincent\",\"Country\":7},"+
	"{\"Name\":\"Old Zhang\",\"Country\":7},"+
	"{\"Name\":\"Penlope Cruz\",\"Country\":7},"+
	"{\"Name\":\"ErinI\",\"Country\":7},"+
	"{\"Name\":\"Mag Locke\",\"Country\":7},"+
	"{\"Name\":\"Leticia\",\"Country\":7},"+
	"{\"Name\":\"Carpenter\",\"Country\":7},"+
	"{\"Name\":\"May Toby\",\"Country\":7},"+
	"{\"Name\":\"Unity\",\"Country\":30},"+
	"{\"Name\":\"Diego\",\"Country\":30},"+
	"{\"Name\":\"Joyce\",\"Country\":30},"+
	"{\"Name\":\"growl?\",\"Country\":30},"+
	"{\"Name\":\"Sylvia Edie\",\"Country\":30},"+
	"{\"Name\":\"LAY\",\"Country\":30},"+
	"{\"Name\":\"Marvin Gill\",\"Country\":30},"+
	"{\"Name\":\"Eric Powell\",\"Country\":30},"+
	"{\"Name\":\"Adam August Bach\",\"Country\":31},"+
	"{\"Name\":\"Betty\",\"Country\":31},"+
	"{\"Name\":\"Nick\",\"Country\":31},"+
	"{\"Name\":\"May\",\"Country\":31},"+
	"{\"Name\":\"Lynn III.\",\"Country\":31},"+
	"{\"Name\":\"Challenger\",\"Country\":31},"+
	"{\"Name\":\"Astrid Field\",\"Country\":31},"+
	"{\"Name\":\"Herty\",\"Country\":31},"+
	"{\"Name\":\"Eilleen\",\"Country\":32},"+
	"{\"Name\":\"Catherine\",\"Country\":32},"+
	"{\"Name\":\"Gladys Wodehous\",\"Country\":32},"+
	"{\"Name\":\"by\",\"Country\":32},"+
	"{\"Name\":\"Celeste\",\"Country\":32},"+
	"{\"Name\":\"Archer\",\"Country\":32},"+
	"{\"Name\":\"Maggie\",\"Country\":32},"+
	"{\"Name\":\"Lesley\",\"Country\":32},"+
	"{\"Name\":\"Hayley\",\"Country\":33},"+
	"{\"Name\":\"Rita\",\"Country\":33},"+
	"{\"Name\":\"Vicious\",\"Country\":33},"+
	"{\"Name\":\"Jacqueline\",\"Country\":33},"+
	"{\"Name\":\"Kim\",\"Country\":33},"+
	"{\"Name\":\"Les\",\"Country\":33},"+
	"{\"Name\":\"Rex Child\",\"Country\":33},"+
	"{\"Name\":\"Gilbert\",\"Country\":33},"+
	"{\"Name\":\"PortgaDAce\",\"Country\":34},"+
	"{\"Name\":\"Alice\",\"Country\":34},"+
	"{\"Name\":\"Lesley Katte\",\"Country\":34},"+
	"{\"Name\":\"Lewis\",\"Country\":34},"+
	"{\"Name\":\"Emotiona\",\"Country\":34},"+
	"{\"Name\":\"Sana\",\"Country\":34},"+
	"{\"Name\":\"Harry Jim\",\"Country\":34},"+
	"{\"Name\":\"Swift\",\"Country\":34},"+
	"{\"Name\":\"Felix\",\"Country\":39},"+
	"{\"Name\":\"Asakawa Koutarou\",\"Country\":39},"+
	"{\"Name\":\"David Lear\",\"Country\":39},"+
	"{\"Name\":\"Alva Finn\",\"Country\":39},"+
	"{\"Name\":\"Monster\",\"Country\":39},"+
	"{\"Name\":\"Tommy\",\"Country\":39},"+
	"{\"Name\":\"Jill\",\"Country\":39},"+
	"{\"Name\":\"Curme\",\"Country\":39},"+
	"{\"Name\":\"#NAME?\",\"Country\":41},"+
	"{\"Name\":\"Elva Bray\",\"Country\":41},"+
	"{\"Name\":\"Emily\",\"Country\":41},"+
	"{\"Name\":\"Stone\",\"Country\":41},"+
	"{\"Name\":\"wolf\",\"Country\":41},"+
	"{\"Name\":\"Despair\",\"Country\":41},"+
	"{\"Name\":\"Salome\",\"Country\":41},"+
	"{\"Name\":\"Ella\",\"Country\":41},"+
	"{\"Name\":\"Leighton\",\"Country\":44},"+
	"{\"Name\":\"Summery\",\"Country\":44},"+
	"{\"Name\":\"Rita Lucia\",\"Country\":44},"+
	"{\"Name\":\"Vera\",\"Country\":44},"+
	"{\"Name\":\"Kristin\",\"Country\":44},"+
	"{\"Name\":\"Lightsaber\",\"Country\":44},"+
	"{\"Name\":\"Kathleen\",\"Country\":44},"+
	"{\"Name\":\"Leonard\",\"Country\":44},"+
	"{\"Name\":\"Benny Johnson\",\"Country\":49},"+
	"{\"Name\":\"Elsa\",\"Country\":49},"+
	"{\"Name\":\"Cook\",\"Country\":49},"+
	"{\"Name\":\"Maria\",\"Country\":49},"+
	"{\"Name\":\"Osborn\",\"Country\":49},"+
	"{\"Name\":\"Dale\",\"Country\":49},"+
	"{\"Name\":\"Gustave\",\"Country\":49},"+
	"{\"Name\":\"Baptiste\",\"Country\":49},"+
	"{\"Name\":\"Sally Walkle\",\"Country\":52},"+
	"{\"Name\":\"Emma\",\"Country\":52},"+
	"{\"Name\":\"Byron\",\"Country\":52},"+
	"{\"Name\":\"Wallace\",\"Country\":52},"+
	"{\"Name\":\"Violet\",\"Country\":52},"+
	"{\"Name\":\"A.C.\",\"Country\":52},"+
	"{\"Name\":\"Dickens\",\"Country\":52},"+
	"{\"Name\":\"Sarah\",\"Country\":52},"+
	"{\"Name\":\"Perry\",\"Country\":54},"+
	"{\"Name\":\"Maxine\",\"Country\":54},"+
	"{\"Name\":\"Carrie\",\"Country\":54},"+
	"{\"Name\":\"Blue\",\"Country\":54},"+
	"{\"Name\":\"Kitty\",\"Country\":54},"+
	"{\"Name\":\"Growl\",\"Country\":54},"+
	"{\"Name\":\"Ian Philip\",\"Country\":54},"+
	"{\"Name\":\"Yvette\",\"Country\":54},"+
	"{\"Name\":\"Tammy Eddie\",\"Country\":55},"+
	"{\"Name\":\"LinHaoyu\",\"Country\":55},"+
	"{\"Name\":\"Antidote.\",\"Country\":55},"+
	"{\"Name\":\"Moon\",\"Country\":55},"+
	"{\"Name\":\"Emotion\",\"Country\":55},"+
	"{\"Name\":\"Raglia\",\"Country\":55},"+
	"{\"Name\":\"Andy Ben\",\"Country\":55},"+
	"{\"Name\":\"Marguerite\",\"Country\":55},"+
	"{\"Name\":\"Anesthesia\",\"Country\":56},"+
	"{\"Name\":\"Monster\",\"Country\":56},"+
	"{\"Name\":\"Otis Grant\",\"Country\":56},"+
	"{\"Name\":\"Corner\",\"Country\":56},"+
	"{\"Name\":\"Vampir\",\"Country\":56},"+
	"{\"Name\":\"Sweetie\",\"Country\":56},"+
	"{\"Name\":\"Hale Bird\",\"Country\":56},"+
	"{\"Name\":\"Isabel?\",\"Country\":56},"+
	"{\"Name\":\"Esaki Shigeki\",\"Country\":61},"+
	"{\"Name\":\"== pamper?\",\"Country\":61},"+
	"{\"Name\":\"Justin\",\"Country\":61},"+
	"{\"Name\":\"Existence\",\"Country\":61},"+
	"{\"Name\":\"Tears\",\"Country\":61},"+
	"{\"Name\":\"Nina\",\"Country\":61},"+
	"{\"Name\":\"Herman\",\"Country\":61},"+
	"{\"Name\":\"Jeanne\",\"Country\":61},"+
	"{\"Name\":\"Serious\",\"Country\":81},"+
	"{\"Name\":\"Miss Chen\",\"Country\":81},"+
	"{\"Name\":\"Lily\",\"Country\":81},"+
	"{\"Name\":\"Bombasti\",\"Country\":81},"+
	"{\"Name\":\"Bewitch\",\"Country\":81},"+
	"{\"Name\":\"McQueen\",\"Country\":81},"+
	"{\"Name\":\"Dana Davy\",\"Country\":81},"+
	"{\"Name\":\"Berthe\",\"Country\":81},"+
	"{\"Name\":\"Antidote.\",\"Country\":82},"+
	"{\"Name\":\"Olive\",\"Country\":82},"+
	"{\"Name\":\"Gissing\",\"Country\":82},"+
	"{\"Name\":\"Soldoros\",\"Country\":82},"+
	"{\"Name\":\"fine\",\"Country\":82},"+
	"{\"Name\":\"Silvia\",\"Country\":82},"+
	"{\"Name\":\"Oliver\",\"Country\":82},"+
	"{\"Name\":\"Te Fuir\",\"Country\":86},"+
	"{\"Name\":\"betray\",\"Country\":86},"+
	"{\"Name\":\"Tuttle\",\"Country\":86},"+
	"{\"Name\":\"fairy\",\"Country\":86},"+
	"{\"Name\":\"Bess\",\"Country\":86},"+
	"{\"Name\":\"Uda Keita\",\"Country\":86},"+
	"{\"Name\":\"Oscar\",\"Country\":86},"+
	"{\"Name\":\"Tempted\",\"Country\":98},"+
	"{\"Name\":\"Robin Parker\",\"Country\":98},"+
	"{\"Name\":\"Doyle\",\"Country\":98},"+
	"{\"Name\":\"Cora\",\"Country\":98},"+
	"{\"Name\":\"Daphne\",\"Country\":98},"+
	"{\"Name\":\"Milo\",\"Country\":98},"+
	"{\"Name\":\"Dutt\",\"Country\":98},"+
	"{\"Name\":\"Smollett\",\"Country\":213},"+
	"{\"Name\":\"Phil\",\"Country\":213},"+
	"{\"Name\":\"minoz\",\"Country\":213},"+
	"{\"Name\":\"Jeff Anna\",\"Country\":213},"+
	"{\"Name\":\"Hazel\",\"Country\":213},"+
	"{\"Name\":\"Monica\",\"Country\":213},"+
	"{\"Name\":\"Ruskin\",\"Country\":213},"+
	"{\"Name\":\"Alva\",\"Country\":225},"+
	"{\"Name\":\"Maud\",\"Country\":225},"+
	"{\"Name\":\"Madman\",\"Country\":225},"+
	"{\"Name\":\"Rob\",\"Country\":225},"+
	"{\"Name\":\"Greg Rusk\",\"Country\":225},"+
	"{\"Name\":\"Rusk\",\"Country\":225},"+
	"{\"Name\":\"Miranda\",\"Country\":225},"+
	"{\"Name\":\"Dale\",\"Country\":226},"+
	"{\"Name\":\"Jim\",\"Country\":226},"+
	"{\"Name\":\"Jim Child\",\"Country\":226},"+
	"{\"Name\":\"Sophie Cook\",\"Country\":226},"+
	"{\"Name\":\"Vito Walter\",\"Country\":226},"+
	"{\"Name\":\"Julie\",\"Country\":226},"+
	"{\"Name\":\"Dorothea\",\"Country\":226},"+
	"{\"Name\":\"Meroy\",\"Country\":233},"+
	"{\"Name\":\"Daisy\",\"Country\":233},"+
	"{\"Name\":\"Funk\",\"Country\":233},"+
	"{\"Name\":\"Empress\",\"Country\":233},"+
	"{\"Name\":\"Christina\",\"Country\":233},"+
	"{\"Name\":\"Field\",\"Country\":233},"+
	"{\"Name\":\"Rossetti\",\"Country\":233},"+
	"{\"Name\":\"Kelly\",\"Country\":234},"+
	"{\"Name\":\"Eva\",\"Country\":234},"+
	"{\"Name\":\"John Maynard\",\"Country\":234},"+
	"{\"Name\":\"Annabelle\",\"Country\":234},"+
	"{\"Name\":\"Joyce\",\"Country\":234},"+
	"{\"Name\":\"Anne\",\"Country\":234},"+
	"{\"Name\":\"Housman\",\"Country\":234},"+
	"{\"Name\":\"Emotional?\",\"Country\":351},"+
	"{\"Name\":\"Iris Wilde\",\"Country\":351},"+
	"{\"Name\":\"Little Corot\",\"Country\":351},"+
	"{\"Name\":\"Tobias\",\"Country\":351},"+
	"{\"Name\":\"Keira\",\"Country\":351},"+
	"{\"Name\":\"Root\",\"Country\":351},"+
	"{\"Name\":\"Yedda\",\"Country\":351},"+
	"{\"Name\":\"Resurgam\",\"Country\":385},"+
	"{\"Name\":\"Paddy\",\"Country\":385},"+
	"{\"Name\":\"Swift\",\"Country\":385},"+
	"{\"Name\":\"Pearl Grote\",\"Country\":385},"+
	"{\"Name\":\"April\",\"Country\":385},"+
	"{\"Name\":\"stronger\",\"Country\":385},"+
	"{\"Name\":\"Jay\",\"Country\":385},"+
	"{\"Name\":\"Armani\",\"Country\":387},"+
	"{\"Name\":\"David\",\"Country\":387},"+
	"{\"Name\":\"Tina\",\"Country\":387},"+
	"{\"Name\":\"Sherry\",\"Country\":387},"+
	"{\"Name\":\"Groomsman\",\"Country\":387},"+
	"{\"Name\":\"Kitty Nelson\",\"Country\":387},"+
	"{\"Name\":\"Stone\",\"Country\":387},"+
	"{\"Name\":\"Wade Carey\",\"Country\":504},"+
	"{\"Name\":\"Dwight Alsop\",\"Country\":504},"+
	"{\"Name\":\"William Clark\",\"Country\":504},"+
	"{\"Name\":\"Excuses.\",\"Country\":504},"+
	"{\"Name\":\"Will\",\"Country\":504},"+
	"{\"Name\":\"Nancy\",\"Country\":504},"+
	"{\"Name\":\"Lizzie\",\"Country\":504},"+
	"{\"Name\":\"Toland\",\"Country\":506},"+
	"{\"Name\":\"Betray\",\"Country\":506},"+
	"{\"Name\":\"Donahue\",\"Country\":506},"+
	"{\"Name\":\"Gucci\",\"Country\":506},"+
	"{\"Name\":\"Jeremy\",\"Country\":506},"+
	"{\"Name\":\"Susie\",\"Country\":506},"+
	"{\"Name\":\"Lydia\",\"Country\":506},"+
	"{\"Name\":\"Joule\",\"Country\":598},"+
	"{\"Name\":\"Mr.Dante\",\"Country\":598},"+
	"{\"Name\":\"Gilbert\",\"Country\":598},"+
	"{\"Name\":\"Haveyounow\",\"Country\":598},"+
	"{\"Name\":\"ZOO\",\"Country\":598},"+
	"{\"Name\":\"Noel\",\"Country\":598},"+
	"{\"Name\":\"Pullman\",\"Country\":598}]";
}
