/*
 * Holds the elements of one group within a nation, keeps them ordered by open time, and picks a
 * random sound for the group. Each AddElement call and each element opening re-sorts the list and
 * recomputes the group's dateIsOpen, which Nation uses to order groups. The sound list is fixed at
 * construction from the group's Id. The group also counts and clears the per-element new flags.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ru.cyvomex.tanks.utils;
using SmartLocalization;
using UnityEngine;

namespace ru.cyvomex.tanks {
    public class GroupElements {
        public Nation Nation;
        public int Id;
        public string Picture;
        /// <summary>
        /// updateSortIndex replaces this with a new sorted list, so a list reference taken earlier
        /// does not see later additions or reordering.
        /// </summary>
        public List<Element> Elements = new List<Element>();

        private List<string> SfxNames = new List<string> ();

        public GroupElements(Nation Nation, int Id, string Picture){
            this.Nation = Nation;
            this.Id = Id;
            this.Picture = Picture;


            // Some group ids get their own sound sets. Every other id falls through to the
            // six-name default set.
            if (Id == 564 || Id == 508 || Id == 575) {
                SfxNames.Add ("Tank_Masters_7_1");
                SfxNames.Add ("Tank_Masters_7_2");
                SfxNames.Add ("Tank_Masters_7_3");
            } else if (Id == 639) {
                SfxNames.Add ("Tank_Masters_6_1");
                SfxNames.Add ("Tank_Masters_6_2");
                SfxNames.Add ("Tank_Masters_6_3");
            } else if (Id == 603 || Id == 628) {
                SfxNames.Add ("Tank_Masters_8_1");
                SfxNames.Add ("Tank_Masters_8_3");
            } else {
                SfxNames.Add ("Tank_Masters_4_1");
                SfxNames.Add ("Tank_Masters_4_2");
                SfxNames.Add ("Tank_Masters_4_3");
                SfxNames.Add ("Tank_Masters_5_1");
                SfxNames.Add ("Tank_Masters_5_2");
                SfxNames.Add ("Tank_Masters_5_3");
            }
        }

        public string Caption {
            get {
                string titleName = LanguageManager.Instance.GetTextValue("group." + Id + ".name");
                return !String.IsNullOrEmpty(titleName) ? titleName : String.Format("(group.{0}.name) is null", this.Id);
            }
        }

        public string PictureName {
            get {
                return this.Picture.Replace (".png", "");
            }
        }

        public long dateIsOpen { get; private set; }

        public string getRandomSfxName() {
            // Range with int bounds excludes the maximum, so the index stays within 0..Count-1.
            return SfxNames [UnityEngine.Random.Range (0, SfxNames.Count)];
        }

        internal void updateSortIndex(){
            // Closed elements hold -1 and so come first. OrderBy is stable, so elements with equal
            // times keep their insertion order.
            Elements = Elements.OrderBy (o => o.getDateIsOpen ()).ToList ();
            dateIsOpen = -1L;
            foreach (Element e in Elements) {
                // Skips closed elements and any value of zero. For times -1, -1, 5, 9 the group
                // gets 5; if no value is above zero, the group stays at -1.
                if (e.getDateIsOpen () <= 0) {
                    continue;
                }
                dateIsOpen = e.getDateIsOpen ();
                break;
            }
        }

        public void AddElement(Element element){
            Elements.Add (element);
            updateSortIndex ();
        }

        public bool isOpened () {
            foreach(Element element in Elements) {
                if (element.IsOpen ()) {
                    return true;
                }
            }
            return false;
        }

        public Element getElement(int Id) {
            foreach (Element element in Elements) {
                if(element.Id == Id){
                    return element;
                }
            }
            // Null when no element in this group has that Id.
            return null;
        }

        public int GetNewElementsCount() {
            int result = 0;
            foreach(Element n in Elements){
                if (n.IsNewElement) {
                    result++;
                }
            }
            return result;
        }

        public void DismissNewElements() {
            foreach(Element n in Elements){
                n.IsNewElement = false;
            }
        }
    }

}
