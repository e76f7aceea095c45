// Stand-in for the Tizen platform's Tizen.NUI: the application runs on standard input and output,
// printing its window as text, with only the members the programs call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.System;

namespace Tizen.NUI
{
    /// <summary>
    /// Runs OnCreate, then reads standard input line by line as the device's input until Exit() or
    /// the end of input, printing the window once after OnCreate and after each line.
    /// </summary>
    public class NUIApplication
    {
        private bool exited;

        protected virtual void OnCreate()
        {
            Window.Instance = new Window();
        }

        public void Run(string[] args)
        {
            OnCreate();
            if (!Host(args))
            {
                return;
            }
            Window.Instance.Print();
            string line;
            while (!exited && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', 2);
                string argument = words.Length > 1 ? words[1] : "";
                switch (words[0])
                {
                    case "wallpaper":
                        SystemSettings.SetWallpaperHomeScreen(argument);
                        break;
                    case "tap":
                        Window.Instance.Root.All().OfType<Button>().FirstOrDefault(button => button.Text == argument)?.Click();
                        break;
                    case "back":
                        Window.Instance.Navigator?.Back();
                        break;
                    case "key":
                        Window.Instance.SendKey(argument, Key.StateType.Down);
                        Window.Instance.SendKey(argument, Key.StateType.Up);
                        break;
                }
                Window.Instance.Print();
            }
        }

        internal virtual bool Host(string[] args) => true;

        public void Exit()
        {
            Console.WriteLine("Application Exit");
            exited = true;
        }
    }

    /// <summary>
    /// Plays the widget host: creates the widget registered under the id given as the first
    /// argument and prints the content info that the widget hands back.
    /// </summary>
    public class NUIWidgetApplication : NUIApplication
    {
        private readonly Dictionary<Type, string> widgetSet;

        public NUIWidgetApplication(Dictionary<Type, string> widgetSet)
        {
            this.widgetSet = widgetSet;
        }

        internal override bool Host(string[] args)
        {
            string id = args.FirstOrDefault();
            Type widgetType = widgetSet.FirstOrDefault(widget => widget.Value == id).Key;
            if (widgetType == null)
            {
                Log.Error("WIDGET_HOST", "no widget is registered as " + id);
                return false;
            }
            ((Widget)Activator.CreateInstance(widgetType)).OnCreate(new Bundle().Encode(), Window.Instance);
            return true;
        }
    }

    public class Widget
    {
        protected internal virtual void OnCreate(string contentInfo, Window window)
        {
        }

        public void SetContentInfo(string contentInfo) => Console.WriteLine("Widget content info: " + Bundle.Decode(contentInfo));
    }

    public class Window
    {
        public enum WindowOrientation { Portrait, Landscape, PortraitInverse, LandscapeInverse, NoOrientationPreference }

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; internal set; }
        }

        private List<WindowOrientation> orientations = new List<WindowOrientation>();
        internal readonly View Root = new View();
        internal Navigator Navigator;

        public static Window Instance { get; internal set; }
        public Color BackgroundColor { get; set; }
        public event EventHandler<KeyEventArgs> KeyEvent;

        public void Add(View view) => Root.Add(view);

        public void SetAvailableOrientations(List<WindowOrientation> orientations) => this.orientations = orientations;

        public Navigator GetDefaultNavigator()
        {
            if (Navigator == null)
            {
                Add(Navigator = new Navigator());
            }
            return Navigator;
        }

        internal void SendKey(string name, Key.StateType state) => KeyEvent?.Invoke(this, new KeyEventArgs { Key = new Key { KeyPressedName = name, State = state } });

        internal void Print()
        {
            Console.WriteLine("Window orientations: " + string.Join(", ", orientations));
            foreach (View view in Root.Shown)
            {
                view.Print(1);
            }
        }
    }

    public class Key
    {
        public enum StateType { Down, Up }

        public StateType State { get; internal set; }
        public string KeyPressedName { get; internal set; }
    }

    /// <summary>
    /// A display of 320 dpi against the 160 dpi baseline, with a scaling factor of 1.25.
    /// </summary>
    public class GraphicsTypeManager
    {
        public static GraphicsTypeManager Instance { get; } = new GraphicsTypeManager();
        /// <summary>
        /// These are fixed numbers here, where Tizen.NUI reads them from the device's display. The
        /// derived values follow from them: Density 320/160 = 2, ScaledDensity 2 × 1.25 = 2.5,
        /// ScaledDpi 400.
        /// </summary>
        public float ScalingFactor => 1.25f;
        public int Dpi => 320;
        public float ScaledDpi => Dpi * ScalingFactor;
        public int BaselineDpi => 160;
        public float Density => (float)Dpi / BaselineDpi;
        public float ScaledDensity => Density * ScalingFactor;

        /// <summary>
        /// "Ndp" scales by Density, "Nsp" by ScaledDensity, "Npx" not at all.
        /// </summary>
        public float ConvertScriptToPixel(string scriptValue)
        {
            float value = float.Parse(scriptValue.Substring(0, scriptValue.Length - 2), CultureInfo.InvariantCulture);
            return scriptValue.EndsWith("sp") ? value * ScaledDensity : scriptValue.EndsWith("dp") ? value * Density : value;
        }
    }

    public enum ResizePolicyType { Fixed, FillToParent }
    public enum FittingModeType { ShrinkToFit, FitInside }
    public enum HorizontalAlignmentType { Begin, Center, End }
    public enum VerticalAlignmentType { Top, Center, Bottom }

    public static class LayoutParamPolicies
    {
        public const int MatchParent = -1;
    }

    public class LayoutItem
    {
    }

    public class RelativeLayout : LayoutItem
    {
    }

    public class LinearLayout : LayoutItem
    {
        public enum Orientation { Horizontal, Vertical }

        public Orientation LinearOrientation { get; set; }
    }

    public class Color
    {
        public static readonly Color Transparent = new Color();
    }

    public class Extents
    {
        /// <summary>
        /// This stub discards the four values, unlike Tizen.NUI's Extents, which keeps them as
        /// Start, End, Top and Bottom.
        /// </summary>
        public Extents(ushort start, ushort end, ushort top, ushort bottom)
        {
        }
    }

    public class Vector4
    {
        /// <summary>
        /// This stub discards the components, unlike Tizen.NUI's Vector4, which keeps them as X, Y,
        /// Z and W.
        /// </summary>
        public Vector4(float x, float y, float z, float w)
        {
        }
    }

    public class PropertyValue
    {
        public PropertyValue(string value)
        {
        }
    }

    public class PropertyMap
    {
        /// <summary>
        /// This stub stores nothing, unlike Tizen.NUI's PropertyMap, which keeps each added key and
        /// value.
        /// </summary>
        public void Add(string key, PropertyValue value)
        {
        }
    }
}
