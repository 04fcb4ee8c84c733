/*
 * Holds one element of a group: its fixed id and picture, an open time, and captions looked up
 * from the localization tables by id. The open state lives in dateIsOpen, where a negative value
 * means closed. Opening an element writes the time and asks the owning group to re-sort its list.
 */
using System;
using SmartLocalization;

namespace ru.cyvomex.tanks
{
    public class Element
    {
        public readonly GroupElements Group;
        public readonly int Id;
        public readonly string Picture;

        public bool IsNewElement = false;

        /// <summary>
        /// The open time, or -1 while the element is closed.
        /// </summary>
        private long dateIsOpen;

        public Element (GroupElements Group, int Id, string Picture, bool IsBasic)
        {
            this.Group = Group;
            this.Id = Id;
            this.Picture = Picture;
            // A basic element with Id 12 starts with dateIsOpen 12, so it counts as open and sorts
            // by its Id.
            dateIsOpen = IsBasic ? Id : -1L;
        }

        public string Caption {
            get {
                string titleName = LanguageManager.Instance.GetTextValue ("element." + Id + ".name");
                return !String.IsNullOrEmpty (titleName) ? titleName : String.Format ("(element.{0}.name) is null", this.Id);
            }
        }

        public string PictureName {
            get {
                // Turns "tank.png" into "tank_big" by replacing the extension with the suffix.
                return this.Picture.Replace (".png", "_big");
            }
        }

        public string Flavor {
            get {
                return LanguageManager.Instance.GetTextValue ("element." + this.Id + ".flavour");
            }
        }

        public string Description {
            get {
                return LanguageManager.Instance.GetTextValue ("element." + this.Id + ".description");
            }
        }

        public void makeOpened() {
            makeOpened (utils.CurrentMillis.Millis / 1000L);
        }

        public void makeOpened (long dateIsOpen) {
            this.dateIsOpen = dateIsOpen;
            // The re-sort runs on every open, so the group's order and its dateIsOpen follow the
            // new time.
            Group.updateSortIndex ();
        }

        public bool IsOpen () {
            // Zero counts as open; only negative values mean closed.
            return dateIsOpen >= 0L;
        }

        public long getDateIsOpen () {
            return dateIsOpen;
        }
    }
}
