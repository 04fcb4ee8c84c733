/*
 * Stores where a group's elements sit: the count-sized constructor allocates one slot per element,
 * ParsePositions fills the slots from a JSON list of q/r objects, and GetElementPosition reads
 * them back.
 */
using System;
using UnityEngine;

public class GroupElementLayout {
    public int Count;

    private ElementPositionInLayout[] elementPositionsInLayout;
    public float OffsetRight;
    public float OffsetTop;
    public float Scale;
    public float MarginHexagons;

    public GroupElementLayout(Int32 count) {
        this.Count = count;
        this.elementPositionsInLayout = new ElementPositionInLayout[this.Count];
    }

    public GroupElementLayout(float scale, float margin, int count = 1){
		this.Scale = scale;
		this.MarginHexagons = margin;
		this.Count = count;
    }

    public void ParsePositions(JSONObject data) {
        Int32 index = 0;
        foreach (JSONObject sub in data.list) {
            // The numeric q and r fields are cast to Int32, which truncates, so 2.7 becomes 2.
            this.elementPositionsInLayout[index] = new ElementPositionInLayout((Int32)sub.GetField("q").n, (Int32)sub.GetField("r").n);
            index++;
        }
    }

    public ElementPositionInLayout GetElementPosition(Int32 index) {
        if (index >= this.elementPositionsInLayout.Length) {
            // An index at or past the array length returns a fresh (0, 0) position instead of
            // throwing.
            return new ElementPositionInLayout(0, 0);
        }
        return this.elementPositionsInLayout[index];
    }
}
