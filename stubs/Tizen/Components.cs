// Stand-in for the Tizen platform's Tizen.NUI.BaseComponents and Tizen.NUI.Components: views that
// print themselves as text, with only the members the programs call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tizen.NUI.BaseComponents
{
    /// <summary>
    /// Prints a line with its type and what it shows, indented by depth, then the views it shows.
    /// </summary>
    public class View
    {
        private readonly List<View> children = new List<View>();

        public ResizePolicyType WidthResizePolicy { get; set; }
        public ResizePolicyType HeightResizePolicy { get; set; }
        public int WidthSpecification { get; set; }
        public int HeightSpecification { get; set; }
        public Extents Margin { get; set; }
        public Vector4 CornerRadius { get; set; }
        public LayoutItem Layout { get; set; }

        public void Add(View child) => children.Add(child);

        internal virtual string Shows => "";
        internal virtual IEnumerable<View> Shown => children;

        internal IEnumerable<View> All() => Shown.SelectMany(view => view.All().Prepend(view));

        internal void Print(int depth)
        {
            Console.WriteLine(new string(' ', 2 * depth) + GetType().Name + Shows);
            foreach (View view in Shown)
            {
                view.Print(depth + 1);
            }
        }
    }

    /// <summary>
    /// Reload() loads ResourceUrl, where "*Resource*" is the res/ folder next to the program.
    /// </summary>
    public class ImageView : View
    {
        private string image;

        public string ResourceUrl { get; set; }
        public FittingModeType FittingMode { get; set; }

        public void Reload() => image = ResourceUrl.Replace("*Resource*", Path.Combine(AppContext.BaseDirectory, "res"));

        internal override string Shows => $" {WidthResizePolicy}/{HeightResizePolicy} {image} ({(File.Exists(image) ? "found" : "missing")})";
    }

    public class TextLabel : View
    {
        public string Text { get; set; }
        public float FontSizeScale { get; set; }
        public PropertyMap FontStyle { get; set; }
        public bool MultiLine { get; set; }

        internal override string Shows => " " + Text;
    }
}

namespace Tizen.NUI.Components
{
    using Tizen.NUI.BaseComponents;

    /// <summary>
    /// A page stack that shows its top page.
    /// </summary>
    public class Navigator : View
    {
        private readonly Stack<ContentPage> pages = new Stack<ContentPage>();

        internal override IEnumerable<View> Shown => pages.Take(1);

        public void Push(ContentPage page) => pages.Push(page);

        public void Pop() => pages.Pop();

        /// <summary>
        /// Presses the top page's app-bar back button.
        /// </summary>
        internal void Back()
        {
            AppBar appBar = pages.Peek().AppBar;
            if (appBar.NavigationContent is Button button)
            {
                button.Click();
            }
            else if (appBar.AutoNavigationContent)
            {
                Pop();
            }
        }
    }

    public class ContentPage : View
    {
        public AppBar AppBar { get; set; }
        public View Content { get; set; }

        internal override IEnumerable<View> Shown => new[] { AppBar, Content }.Where(view => view != null);
    }

    public class AppBar : View
    {
        public string Title { get; set; }
        public bool AutoNavigationContent { get; set; } = true;
        public View NavigationContent { get; set; }

        internal override string Shows => " " + Title;
    }

    public class ButtonStyle
    {
    }

    public class AppBarStyle
    {
        public ButtonStyle BackButton { get; } = new ButtonStyle();
    }

    public static class ThemeManager
    {
        public static object GetStyle(string styleName) => styleName == "Tizen.NUI.Components.AppBar" ? new AppBarStyle() : null;
    }

    public class Button : View
    {
        public Button()
        {
        }

        /// <summary>
        /// This stub ignores the style argument, while Tizen.NUI's Button takes its appearance from
        /// the given style.
        /// </summary>
        public Button(ButtonStyle style)
        {
        }

        public string Text { get; set; }
        public event EventHandler Clicked;

        internal void Click() => Clicked?.Invoke(this, EventArgs.Empty);

        internal override string Shows => " " + Text;
    }

    public class DefaultLinearItem : Button
    {
        public bool IsSelectable { get; set; }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }
    }

    public class ScrollableBase : View
    {
        public enum Direction { Horizontal, Vertical }

        public Direction ScrollingDirection { get; set; }
        public bool HideScrollbar { get; set; }
    }

    public class ScrollOutOfBoundEventArgs : EventArgs
    {
    }
}
