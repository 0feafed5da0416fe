// Stand-in for Infragistics' shared Windows Forms types (Infragistics.Win): appearances, enums,
// UI elements and the editor data filter contract, with only the members CalriTia uses.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }
    public enum Alpha { Default, Transparent }
    public enum HAlign { Default, Left, Center, Right }
    public enum TextPlacement { Default, BelowImage }
    public enum SpecialKeys { None }
    public enum ConversionDirection { EditorToOwner, OwnerToEditor }

    public class Appearance
    {
        public Image Image { get; set; }
        public Color BackColor { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public HAlign TextHAlign { get; set; }
    }

    // A node of the grid's element tree: a rectangle, the object it shows and its child elements.
    public class UIElement
    {
        public Rectangle Rect { get; internal set; }
        internal object Context { get; set; }
        internal UIElement Parent { get; private set; }
        internal List<UIElement> ChildElements { get; } = new List<UIElement>();

        internal void Add(UIElement child)
        {
            child.Parent = this;
            ChildElements.Add(child);
        }

        public UIElement ElementFromPoint(Point point)
        {
            foreach (UIElement child in ChildElements)
                if (child.Rect.Contains(point)) return child.ElementFromPoint(point);
            return this;
        }

        public object GetContext(Type type)
        {
            for (UIElement e = this; e != null; e = e.Parent)
                if (e.Context != null && type.IsInstanceOfType(e.Context)) return e.Context;
            return null;
        }

        public UIElement GetDescendant(Type type, object context)
        {
            if (type.IsInstanceOfType(this) && Equals(Context, context)) return this;
            foreach (UIElement child in ChildElements)
            {
                UIElement found = child.GetDescendant(type, context);
                if (found != null) return found;
            }
            return null;
        }
    }

    public interface IEditorDataFilter
    {
        object Convert(EditorDataFilterConvertArgs args);
    }

    public class EditorDataFilterConvertArgs
    {
        public EditorDataFilterConvertArgs(ConversionDirection direction, object value)
        {
            Direction = direction;
            Value = value;
        }

        public ConversionDirection Direction { get; }
        public object Value { get; }
        public bool Handled { get; set; }
    }
}
