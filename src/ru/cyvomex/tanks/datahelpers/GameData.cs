/*
 * Loads the game's catalogue of nations, groups, elements and recipes from a JSON resource, then
 * the layout presets, then the player's saved open elements, and serves lookups over them from a
 * single instance that survives scene loads. Awake sets Instance, creates every collection, then
 * runs LoadData, whose steps must keep their order: groups need their nations, elements need their
 * groups, recipes need elements, and saved progress needs all of them. Recipes are kept both in a
 * list and in a dictionary keyed by the id pair. Timed border purchases, tutorial flags and the
 * social setting are also stored in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ru.cyvomex.tanks;
using ru.cyvomex.tanks.utils;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace ru.cyvomex.tanks.datahelpers {
    public class GameData : MonoBehaviour {

        public static readonly float PIXELS_PER_UNIT = 10;
        public static readonly int VERSION_ASSET_BUNDLE = 35;
        private static readonly string completedTutorialKey = "tutorialCompleted";

        public static readonly string SHARING_URL_VK = "https://vk.com/examplegroup";   
        public static readonly string SHARING_URL_FB = "https://www.facebook.com/examplegame";
        public static readonly string TWITTER_KEY = "YOUR_TWITTER_KEY";
        public static readonly string TWITTER_SECRET = "YOUR_TWITTER_SECRET";

        public ActiveGame ActiveGame;
        public Dictionary<int, Nation> Nations;
        public List<ElementCombination> Combinations;
        /// <summary>
        /// Holds one entry per unordered pair: "3:7" is stored only if "7:3" is absent, so lookups
        /// try both orders.
        /// </summary>
        private Dictionary<string, ElementCombination> _hashCombinations; // "element.id...:element.id..." -> ElementCombination
        public List<GroupElementLayout> GroupElementLayouts;

        public Nation USSR {
            get {
                // Throws KeyNotFoundException if nation 507 was not loaded; only nations whose
                // data marks them basic are loaded.
                return Nations[507];
            }
        }

        /// <summary>
        /// Set in Awake, so a read before any Awake has run sees null.
        /// </summary>
        public static GameData Instance {
            get;
            private set;
        }

        // load nation,groups and elements
        private void loadDataFile() {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // The path is relative to a Resources folder and has no extension.
            TextAsset file = (TextAsset)Resources.Load ("Data/data", typeof(TextAsset));
            System.IO.StringReader stringReader = new System.IO.StringReader(file.text);
            string text = stringReader.ReadToEnd();
            JSONObject json = new JSONObject(text);
            // More than 512 MB of system memory counts as HD, the same test that picks the bundle
            // link below.
            Debug.Log("Using HD images: " + (SystemInfo.systemMemorySize > 512));

            foreach (JSONObject node in json.GetField("nations").list) {
                int Id = (int)node.GetField("id").n;
                string Picture = node.GetField("picture").str;
                string code = node.GetField("code").str;
                float Cost = node.GetField("cost").n;
                int priority = (int)node.GetField("priority").n;
                JSONObject basic = node.GetField("basic");
                NationAccess Access;
                // basic equal to 1 opens the nation. Otherwise a positive cost means not
                // purchased, and anything else means closed.
                if ((int)basic.n == 1) {
                    Access = NationAccess.Opened;
                } else if (Cost > 0) {
                    Access = NationAccess.NotPurchased;
                } else {
                    Access = NationAccess.Closed;
                }
                // Only opened nations are kept, so the loops below drop any group, element or
                // recipe that points to another nation.
                if (Access != NationAccess.Opened) {
                    continue;
                }

                string linkKey = "link_android";
                if (SystemInfo.systemMemorySize > 512) {
                    // Gives "link_androidhd" on devices above 512 MB and "link_android" otherwise.
                    // If the key is missing, the link stays null and an error is logged.
                    linkKey += "hd";
                }
                string link = null;
                if (node.HasField(linkKey)) {
                    link = node.GetField(linkKey).str;
                } else {
                    Debug.LogError("Link: " + linkKey + " assetbundle nation: " + Id + " is empty");
                }
                Nation item = new Nation(Id, Picture, Cost, Access, true, priority, link, code);
                Nations.Add (item.Id, item);
            }
            foreach (JSONObject node in json.GetField("groups").list) {
                int Id = (int)node.GetField("id").n;
                string Picture = node.GetField("picture").str;
                JSONObject jsonNation = node.GetField("nation");
                Nation Nation;
                if (jsonNation == null || jsonNation.IsNull) {
                    Debug.LogError ("Not found nation for group id=" + Id);
                    continue;
                } else {
                    int idNation = (int)jsonNation.n;
                    // A group whose nation was not kept is skipped without a log, unlike a group
                    // with no nation at all.
                    if (!Nations.ContainsKey (idNation)) {
                        continue;
                    }
                    Nation = Nations[idNation];
                }
                GroupElements item = new GroupElements (Nation, Id, Picture);
                Nation.AddGroup (item);
            }
            foreach (JSONObject node in json.GetField("elements").list) {
                int Id = (int)node.GetField("id").n;
                string Picture = node.GetField("picture").str;
                // Basic elements are created already open.
                bool IsBasic = (int)node.GetField("basic").n == 1;
                JSONObject jsonGroup = node.GetField("group");
                GroupElements Group;
                if (jsonGroup == null || jsonGroup.IsNull) {
                    Debug.LogError ("Not found group for element id=" + Id);
                    continue;
                } else {
                    // Searches every kept nation for the group id. Null means the group's nation
                    // was skipped.
                    Group = findGroupElements((int)jsonGroup.n);
                    if (Group == null) {
                        continue;
                    }
                }
                Element item = new Element (Group, Id, Picture, IsBasic);
                // AddElement re-sorts the group once for each element as they load.
                Group.AddElement (item);
            }
            foreach (JSONObject node in json.GetField("recipes").list){
                Element elementA = findElements((int)node.GetField("a").n);
                Element elementB = findElements((int)node.GetField("b").n);
                // A recipe with an element of a skipped nation is dropped.
                if (elementA == null || elementB == null) {
                    continue;
                }
                ElementCombination elementCombination = new ElementCombination(elementA, elementB);
                Element eResult;
                foreach (JSONObject jsonResult in node.GetField("results").list) {
                    eResult = findElements((int)jsonResult.n);
                    elementCombination.AddResultElement(eResult);
                }
                // Every recipe goes into Combinations, even one that AddCombination rejects from
                // the dictionary as a repeated pair. So FindValidCombinations can return more
                // recipes than FindValidCombination sees.
                Combinations.Add(elementCombination);
                AddCombination(elementCombination);
            }
            Debug.Log("Nation found: " + Nations.Count);
            // Counts dictionary entries, so recipes rejected as repeated pairs are not included.
            Debug.Log("Combinations found: " + _hashCombinations.Count);

            stopwatch.Stop();
            TimeSpan ts = stopwatch.Elapsed;
            // Formats as hours:minutes:seconds.hundredths; 1234 ms elapsed prints 00:00:01.23.
            string elapsedTime = string.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    ts.Hours, ts.Minutes, ts.Seconds,
                    ts.Milliseconds / 10);
            UnityEngine.Debug.Log("RunTime " + elapsedTime);
        }

        private GroupElements findGroupElements(int groupId) {
            GroupElements result = null;
            foreach(KeyValuePair<int, Nation> n in Nations) {
                // If two nations shared a group id, the first one enumerated would win.
                result = n.Value.findGroupElements(groupId);
                if (result != null) {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Scans every nation and group in turn. Returns null when no loaded element has the Id.
        /// </summary>
        public Element findElements(int Id) {
            Element result = null;
            foreach(KeyValuePair<int, Nation> n in Nations) {
                Nation nation = n.Value;
                foreach (KeyValuePair<int, GroupElements> g in nation.Groups) {
                    GroupElements groupElements = g.Value;
                    result = groupElements.getElement(Id);
                    if (result != null) {
                        return result;
                    }
                }
            }
            return result;
        }

        private void loadGroupLayouts() {
            TextAsset file = (TextAsset)Resources.Load ("Data/positions", typeof(TextAsset));
            System.IO.StringReader stringReader = new System.IO.StringReader(file.text);
            string text = stringReader.ReadToEnd();
            JSONObject json = new JSONObject(text);

            foreach (JSONObject node in json.list) {
                // Each layout is tied to the count read here, which GetMatchedLayout compares
                // against.
                GroupElementLayout e = new GroupElementLayout ((int)node.GetField ("count").n);
                e.ParsePositions (node.GetField ("positions"));
                e.OffsetRight = node.GetField ("offsetRight").n;
                e.OffsetTop = node.GetField ("offsetTop").n;
                // The scale arrives as a string and is parsed with the invariant culture, so a dot
                // decimal reads the same under every device locale.
                e.Scale = float.Parse (node.GetField ("scale").str, System.Globalization.CultureInfo.InvariantCulture);
                e.MarginHexagons = node.GetField ("margin").n;
                GroupElementLayouts.Add (e);

            }

            Debug.Log ("Loaded group layouts: " + GroupElementLayouts.Count);
        }

        private void loadElementsStateFromPreferences() {
            // Uses an empty default when nothing is saved. A null JSON result returns early and
            // leaves the data-file defaults in place.
            String data = PlayerPrefs.GetString ("openedElements", String.Empty);
            try {
                JSONObject json = new JSONObject(data);
                if (json.IsNull) {
                    return;
                }
                foreach (JSONObject nodeObject in json.list) {
                    int nationId = (int)nodeObject.GetField ("id").n;
                    // Saved nations that are no longer loaded are skipped.
                    if (!Nations.ContainsKey (nationId)) {
                        continue;
                    }
                    Nation nation = Nations [nationId];
                    foreach (JSONObject nodeGroup in nodeObject.GetField ("groups").list) {
                        // The group and element lookups here are not guarded. An unknown group id
                        // throws, and an unknown element id gives null, which throws at
                        // makeOpened. Either way the catch below ends the whole restore, and
                        // elements opened before that point stay open.
                        GroupElements groupElements = nation.Groups [(int)nodeGroup.GetField ("id").n];
                        foreach (JSONObject nodeElement in nodeGroup.GetField ("el").list) {
                            Element element = groupElements.getElement ((int)nodeElement.GetField ("id").n);
                            // The saved date string is parsed as a long and set as the open time,
                            // which also re-sorts the group.
                            element.makeOpened (Int64.Parse (nodeElement.GetField ("date").str));
                        }
                    }
                }
            } catch (Exception ex) {
                Debug.LogError ("Error opened Elements from Prefs");
                Debug.LogException (ex);
            }
        }

        public void SaveStatusElements() {
            // Writes every nation and group, even those with nothing open, in the shape [{id,
            // groups:[{id, el:[{id, date}]}]}], which loadElementsStateFromPreferences reads back.
            JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
            foreach(KeyValuePair<int, Nation> n in Nations) {
                JSONObject jsonObject = new JSONObject(JSONObject.Type.OBJECT);
                json.Add (jsonObject);
                Nation nation = n.Value;
                jsonObject.AddField ("id", nation.Id);
                JSONObject jsonGroups = new JSONObject(JSONObject.Type.ARRAY);
                jsonObject.AddField ("groups", jsonGroups);
                foreach (KeyValuePair<int, GroupElements> g in nation.Groups) {
                    JSONObject jsonGroup = new JSONObject(JSONObject.Type.OBJECT);
                    jsonGroups.Add (jsonGroup);
                    GroupElements groupElements = g.Value;
                    jsonGroup.AddField ("id", groupElements.Id);
                    JSONObject jsonElements = new JSONObject(JSONObject.Type.ARRAY);
                    jsonGroup.AddField ("el", jsonElements);
                    foreach (Element element in groupElements.Elements) {
                        if (!element.IsOpen ()) {
                            continue;
                        }
                        JSONObject jsonElement = new JSONObject(JSONObject.Type.OBJECT);
                        jsonElements.Add (jsonElement);
                        jsonElement.AddField ("id", element.Id);
                        // The date is stored as a string to match the Int64.Parse on load.
                        jsonElement.AddField ("date", element.getDateIsOpen().ToString());
                    }
                }
            }
            PlayerPrefs.SetString ("openedElements", json.Print (false));
            PlayerPrefs.Save ();
        }

        public GroupElementLayout GetMatchedLayout(int count) {
            GroupElementLayout final = null;

            // Picks the last layout whose Count equals count. If none matches, it keeps the first
            // layout; with no layouts it returns null. It reads the list through Instance, not
            // this object.
            foreach (GroupElementLayout e in Instance.GroupElementLayouts) {
                if (e.Count == count || final == null) {
                    final = e;
                }
            }

            return final;
        }

        public void AddCombination (ElementCombination ec) {
            Element A = ec.componentA;
            Element B = ec.componentB;

            // The key is "A:B", so ids 12 and 40 give "12:40". The capacity of 7 is only an
            // initial buffer size.
            string key = new StringBuilder (7).Append(A.Id).Append(':').Append(B.Id).ToString();

            if(_hashCombinations.ContainsKey (key)){
                Debug.LogWarning ("Not unique combination (" + A.Id + " + " + B.Id + ") skiped.");
                return;
            }

            string keyRev = new StringBuilder (7).Append(B.Id).Append(':').Append(A.Id).ToString();

            // The reversed key is checked too, so 40+12 counts as the same pair as 12+40, and the
            // first recipe loaded for a pair wins.
            if(_hashCombinations.ContainsKey (keyRev)){
                Debug.LogWarning ("Not unique combination (" + A.Id + " + " + B.Id + ") skiped.");
                return;
            }

            _hashCombinations.Add (key, ec);
        }

        /// <summary>
        /// Order-independent lookup: tries "a:b", then "b:a", and returns null when neither was
        /// added.
        /// </summary>
        public ElementCombination FindValidCombination(Element a, Element b) {
            string key = new StringBuilder (7).Append(a.Id).Append(':').Append(b.Id).ToString();
            if(_hashCombinations.ContainsKey (key)){
                return _hashCombinations [key];
            }
            string keyRev = new StringBuilder(7).Append(b.Id).Append(':').Append(a.Id).ToString();
            if(_hashCombinations.ContainsKey (keyRev)){
                return _hashCombinations [keyRev];
            }
            return null;
        }

        /// <summary>
        /// Scans the full list rather than the dictionary, so every recipe for the pair is
        /// considered, repeated pairs included. With withNewElements set, only recipes that have a
        /// result not yet open are kept.
        /// </summary>
        public List<ElementCombination> FindValidCombinations(Element a, Element b, bool withNewElements) {
            List<ElementCombination> result = new List<ElementCombination>();
            foreach(ElementCombination combination in Combinations){
                if ((combination.componentA == a && combination.componentB == b) || (combination.componentA == b && combination.componentB == a)) {
                    if (!withNewElements) {
                        result.Add (combination);
                        continue;
                    }

                    if (combination.HasNewElement()) {
                        result.Add (combination);
                        continue;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the recipes that use element as either component. A recipe that combines the
        /// element with itself appears once.
        /// </summary>
        public List<ElementCombination> GetAllCombination(Element element) {
            List<ElementCombination> result = new List<ElementCombination>();
            foreach(ElementCombination combination in Combinations){
                if (combination.componentA == element || combination.componentB == element){
                    result.Add(combination);
                }
            }
            return result;
        }

        void Awake (){
            // DontDestroyOnLoad keeps this object across scene loads. A second instance's Awake
            // would still replace Instance and load everything again.
            GameObject.DontDestroyOnLoad (this);
            Instance = this;
            Nations = new Dictionary<int, Nation>();
            Combinations = new List<ElementCombination>();
            _hashCombinations = new Dictionary<string, ElementCombination> ();
            GroupElementLayouts = new List<GroupElementLayout> ();
            // The collections must exist before LoadData fills them.
            LoadData ();
        }

        public void LoadData () {
            loadDataFile ();
            loadGroupLayouts ();
            // Saved progress is applied last because it looks up the nations, groups and elements
            // loaded above.
            loadElementsStateFromPreferences();
        }

        JSONObject getStoreData () {
            JSONObject result = new JSONObject ();
            try {
                // Missing data defaults to an empty object. If parsing throws, the stored key is
                // deleted and an empty JSONObject is returned.
                string data = PlayerPrefs.GetString ("storeData", "{}");
                result = new JSONObject (data);
            } catch(Exception ex) {
                Debug.Log ("Exception in getStoreData: " + ex.Message);
                PlayerPrefs.DeleteKey ("storeData");
            }
            return result;
        }

        void saveStoreData (JSONObject data) {
            PlayerPrefs.SetString ("storeData", data.ToString ());
            PlayerPrefs.Save ();
        }


        /**
     * Включить действие граней на элемент в течение времени enabledOnSeconds. Вызывается один раз при покупке блокировки.
     * @param enabledOnSeconds
     * @param borderProductId
     */
        public void EnableElementBordersOn (float enabledOnSeconds, string borderProductId) {
            JSONObject lock_info = new JSONObject (JSONObject.Type.OBJECT);
            JSONObject data = getStoreData ();
            // Stores the start time, duration and end time under the product id, replacing any
            // earlier record for it. For 3600 seconds starting at 10:00, the end reads 11:00. The
            // times are written with DateTime.ToString, so the text follows the current culture.
            DateTime dt = DateTime.Now;
            lock_info.AddField ("enabled_at", dt.ToString());
            lock_info.AddField ("enabled_on", enabledOnSeconds);
            lock_info.AddField ("disabled_at", dt.AddSeconds((double) enabledOnSeconds).ToString());
            lock_info.AddField ("border_prod_id", borderProductId);
            data.SetField (borderProductId, lock_info);
            saveStoreData (data);
        }

        /**
         * Возвращает время, которое осталось до окончания действия блокировки. В случае отсутствия блокировки возвращается 0.
         * 
         * @param borderProductId идентификатор блокировки
         */
        public TimeSpan BordersEnabledTimeLeft(string borderProductId){
            JSONObject data = getStoreData();
            TimeSpan ts = new TimeSpan (0);
            if (data.HasField (borderProductId)) {
                JSONObject field = data.GetField (borderProductId);
                // Both timestamps must be present, or the result stays zero. An end time already
                // past gives a negative span, not zero.
                if (field.HasFields(new string [] { "enabled_at", "disabled_at" })) {
                    DateTime disabledAt = DateTime.Parse (field.GetField("disabled_at").str);
                    ts = disabledAt - DateTime.Now;
                }
            }
            return ts;
        }

        /**
         * Определяет, включены ли грани на элемент, или нет
         * @param productId
         */
        public bool BordersIsEnabled (string productId) {
            // Only a strictly positive remainder counts, so an expired record, which gives a
            // negative span, reads as disabled.
            return BordersEnabledTimeLeft (productId).TotalSeconds > 0;
        }

        public bool TutorialIsEnabled () {
            // The default of 0 means a player who never finished sees the tutorial.
            return !(PlayerPrefs.GetInt (completedTutorialKey, 0) == 1);
        }

        IEnumerator delayedTutorialComplete () {
            // Waits 3 seconds before reporting to the server. The callback ignores the result.
            yield return new WaitForSeconds (3f);
            Server.Instance.TutorialCompleted ((result) => {
            });
        }

        public void SetTutorialCompleted (bool isCompleted = true) {
            if (isCompleted) {
                PlayerPrefs.SetInt (completedTutorialKey, 1);
                PlayerPrefs.Save ();
                MATHelpers.TutorialCompleted ();
                // The coroutine runs on this MonoBehaviour, so it stops if this object is
                // destroyed or deactivated before it finishes.
                StartCoroutine (delayedTutorialComplete ());
            } else {
                // Resetting deletes the key without saving and without telling the server.
                PlayerPrefs.DeleteKey (completedTutorialKey);
            }
        }

        public static bool CheckTutorialCompleted () {
          
          // Static counterpart of TutorialIsEnabled; the default of 0 also means not completed
          // here.
          return PlayerPrefs.GetInt (completedTutorialKey) == 1;
        }


        /// <summary>
        /// Подсказка о том, что можно выбрать некоторые комбинации
        /// </summary>
        private readonly string twoElementsHintKey = "twoElementsHintShowed";

        public bool TutorialHintTwoElementsIsEnabled () {
            return !(PlayerPrefs.GetInt (twoElementsHintKey, 0) == 1);
        }

        public void SetTutorialHintTwoElementsDisabled () {
            PlayerPrefs.SetInt (twoElementsHintKey, 1);
            PlayerPrefs.Save ();
        }

        /// <summary>
        /// Подсказка детали
        /// </summary>
        private readonly string elementDetailsKey = "elementDetailsHintShowed";

        public bool TutorialElementDetailsIsEnabled () {
            return !(PlayerPrefs.GetInt (elementDetailsKey, 0) == 1);
        }

        public void SetTutorialElementDetailsDisabled () {
            // Sets the flag without calling PlayerPrefs.Save, so it reaches storage at the next
            // save.
            PlayerPrefs.SetInt (elementDetailsKey, 1);
        }

        /// <summary>
        /// Подсказка - постоянная информация о том, как убирать нежелательные элементы
        /// </summary>
        private readonly string tutorialKeyIsActiveTip = "tutorialKeyIsActiveTip";

        public bool TutorialIsActiveTipIsEnabled () {
            return !(PlayerPrefs.GetInt (tutorialKeyIsActiveTip, 0) == 1);
        }

        public void SetTutorialIsActiveTipDisabled () {
            PlayerPrefs.SetInt (tutorialKeyIsActiveTip, 1);
        }

        public void DisableSocialAuth () {
            // The flag is read by SocialAuthIsDisabled; nothing here clears it.
            PlayerPrefs.SetInt ("DisableSocialAuth", 1);
            PlayerPrefs.Save ();
        }

        public bool SocialAuthIsDisabled () {
            return PlayerPrefs.GetInt ("DisableSocialAuth", 0) == 1;
        }
    }

}
