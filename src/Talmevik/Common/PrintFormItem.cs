namespace Talmevik.Common
{
    /// <summary>
    /// One text field of a print form; the position is in form coordinates, unscaled.
    /// </summary>
    public class PrintFormItem
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
