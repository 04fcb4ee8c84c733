/*
 * Holds one nation: its settings read from data, its groups keyed by group Id, and counts and
 * lists built by walking every group's elements. Groups are added through AddGroup and looked up
 * by Id. GetSortedGroups gives the display order, either a fixed id order or ascending group open
 * time. Nations compare by Priority, so sorting a list of them orders it by that value.
 */
using System.Collections.Generic;
using System;
using ru.cyvomex.tanks.utils;
using UnityEngine;
using SmartLocalization;
using System.Linq;

namespace ru.cyvomex.tanks {
    public class Nation : IComparable<Nation> {
        public readonly int Id;
        public readonly string code;
        public readonly string Picture;
        public readonly float Cost;
        /// <summary>
        /// Keyed by group Id. The constructor creates it, so it is never null.
        /// </summary>
        public readonly Dictionary<int, GroupElements> Groups;
        public readonly int Priority;
        public bool IsOpen;
        public NationAccess Access;
        public readonly string LinkToBundle;

        public Nation(int Id, string Picture, float Cost, NationAccess Access, bool IsOpen, int priority, string linkToBundle, string code) {
            this.Id = Id;
            this.code = code;
            this.Picture = Picture;
            this.Cost = Cost;
            this.Access = Access;
            this.IsOpen = IsOpen;
            Priority = priority;
            Groups = new Dictionary<int, GroupElements>();
            LinkToBundle = linkToBundle;
        }

        public string Caption {
            get {
                string titleName = LanguageManager.Instance.GetTextValue("nation." + Id + ".name");
                return !String.IsNullOrEmpty (titleName) ? titleName : String.Format ("(nation.{0}.name) is null", Id);
            }
        }

        public void AddGroup(GroupElements Group) {
            // Dictionary.Add throws ArgumentException if a second group arrives with the same Id.
            Groups.Add(Group.Id, Group);
        }

        public GroupElements findGroupElements(int groupId) {
            // Returns null for an unknown id instead of throwing.
            if (Groups.ContainsKey (groupId)) {
                return Groups [groupId];
            }
            return null;
        }

        public int GetGroupsCount(bool onlyOpened = false) {
            int count = 0;
            foreach (KeyValuePair<int, GroupElements> n in Groups) {
                // With onlyOpened, a group counts only if at least one of its elements is open, so
                // an empty group is never counted then.
                if (onlyOpened && !n.Value.isOpened ()) {
                    continue;
                }
                count++;
            }
            return count;
        }
        public int GetElementsCount(bool onlyOpened = false) {
            int count = 0;
            foreach (KeyValuePair<int, GroupElements> n in Groups) {
                GroupElements group = n.Value;
                foreach (Element e in group.Elements) {
                    if (onlyOpened && !e.IsOpen ()) {
                        continue;
                    }
                    count++;
                }
            }
            return count;
        }

        public List<Element> GetOpenedElements() {
            List<Element> result = new List<Element>();
            foreach (KeyValuePair<int, GroupElements> n in Groups){
                foreach (Element element in n.Value.Elements) {
                    if (element.IsOpen ()) {
                        result.Add (element);
                    }
                }
            }
            return result;
        }

        public List<GroupElements> GetSortedGroups(){
            List<GroupElements> result = new List<GroupElements>();
            // When exactly four groups have an open element, a fixed list of group ids is
            // returned. findGroupElements gives null for any id not in Groups, and that value is
            // added as it is.
            if (GetGroupsCount (true) == 4) {
                Debug.Log ("GetGroupsCount=4");
                result.Add (findGroupElements (508));
                result.Add (findGroupElements (556));
                result.Add (findGroupElements (564));
                result.Add (findGroupElements (575));
                result.Add (findGroupElements (586));
                result.Add (findGroupElements (639));
                result.Add (findGroupElements (647));
                result.Add (findGroupElements (656));
                result.Add (findGroupElements (603));
                result.Add (findGroupElements (595));
                result.Add (findGroupElements (617));
                result.Add (findGroupElements (628));
            } else {
                foreach (KeyValuePair<int, GroupElements> n in Groups) {
                    result.Add (n.Value);
                }
                // Groups with no open element keep dateIsOpen -1 and come first. The rest follow
                // in order of their earliest open time above zero.
                result = result.OrderBy (o => o.dateIsOpen).ToList ();
            }
            return result;
        }

        public int CompareTo(Nation other) {
            if (other == null) {
                // Any nation sorts after null.
                return 1;
            }
            return Priority.CompareTo (other.Priority);
        }
    }
}
