/*
 * Holds one element's integer Q and R coordinates in a layout.
 */
using System;

public class ElementPositionInLayout {
    public Int32 Q;
    public Int32 R;
    
    public ElementPositionInLayout(Int32 q, Int32 r) {
        this.Q = q;
        this.R = r;
    }
}
