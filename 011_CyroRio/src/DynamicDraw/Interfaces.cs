/*
 * Shared designer types: line sides and connector orientations, arrow end symbols, and contracts
 * for selectable items and for items grouped by a parent id.
 */
using System;

namespace DynamicDraw
{
    public enum LinePosition : byte
    {
        TOP = 0,
        BOTTOM = 1,
        LEFT = 2,
        RIGHT = 3
    }

    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    public interface IGroupable
    {
        Guid ID { get; }
        Guid ParentID { get; set; }
        bool IsGroup { get; set; }
    }

    public enum ConnectorOrientation
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 3,
        Bottom = 4,
    }

    public enum ArrowSymbol
    {
        None=0,
        Arrow=1,
        Diamond=2
    }
}
