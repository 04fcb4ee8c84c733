/*
 * Per-game selection state for one nation, with a selected group and a selected element for each
 * of the left and right sides. The getters and setters use the left field when side is
 * RegionSide.Left and the right field for any other value. Changing a side's group clears that
 * side's element, so callers must set the group before the element.
 */
using UnityEngine;

namespace ru.cyvomex.tanks
{
    public class ActiveGame
    {
        public Nation ActiveNation;

        public GroupElements SelectedLeftGroup;

        public GroupElements SelectedRightGroup;

        public Element SelectedLeftElement;

        public Element SelectedRightElement;

        public bool ActiveElementBorders;

        public bool isDisableSelectedElement;

        public ActiveGame(Nation nation)
        {
            ActiveNation = nation;
            // Borders start enabled and the disable flag starts off; no method in this class
            // changes either of them afterwards.
            ActiveElementBorders = true;
            isDisableSelectedElement = false;
        }

        public GroupElements GetActiveGroup(RegionSide side)
        {
            return side == RegionSide.Left ? SelectedLeftGroup : SelectedRightGroup;
        }

        public void SetActiveGroup(RegionSide side, GroupElements group)
        {
            if (side == RegionSide.Left)
            {
                SelectedLeftGroup = group;
                SelectedLeftElement = null;
            }
            else
            {
                SelectedRightGroup = group;
                SelectedRightElement = null;
            }
        }

        public Element GetActiveElement(RegionSide side)
        {
            return side == RegionSide.Left ? SelectedLeftElement : SelectedRightElement;
        }

        public void SetActiveElement(RegionSide side, Element element)
        {
            if (side == RegionSide.Left)
            {
                SelectedLeftElement = element;
            }
            else
            {
                SelectedRightElement = element;
            }
        }
    }
}
