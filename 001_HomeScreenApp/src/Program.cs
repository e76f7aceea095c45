/*
 * Starts the home screen as a NUI application. Main runs the app, and OnCreate does its work in
 * order: it runs the base setup, logs the display scaling values, then builds the wallpaper view
 * and lets the window turn to any orientation. The view manager is kept in a field and never
 * replaced after it is made.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Tizen;
using Tizen.Applications;
using Tizen.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using HomeScreenApp.Manager;
using HomeScreenApp.Common;

namespace HomeScreenApp
{
    public class Program : NUIApplication
    {
        private ViewManager viewManager;

        protected override void OnCreate()
        {
            Log.Info(Resources.LogTag, "Program OnCreate");

            base.OnCreate();
            // The scaling details are logged on the main thread, the only one that may use the UI
            // toolkit, before the view is made.
            LogScalableInfo();
            Initialize();
        }

        /// <summary>
        /// The task is built and then run synchronously on the calling thread, so every line is
        /// logged before this method returns; the task it returns has already finished, and
        /// OnCreate ignores it.
        /// </summary>
        private static Task LogScalableInfo()
        {
            var task = new Task(() =>
            {
                // The last two entries show how many pixels 100 units become at the current scale,
                // one for each unit kind.
                string[] infoLog =
                {
                    $"ScalingFactor = {GraphicsTypeManager.Instance.ScalingFactor}",
                    $"Dpi = {GraphicsTypeManager.Instance.Dpi}",
                    $"ScaledDpi = {GraphicsTypeManager.Instance.ScaledDpi}",
                    $"BaselineDpi = {GraphicsTypeManager.Instance.BaselineDpi}",
                    $"Density = {GraphicsTypeManager.Instance.Density}",
                    $"ScaledDensity = {GraphicsTypeManager.Instance.ScaledDensity}",
                    $"100dp => {GraphicsTypeManager.Instance.ConvertScriptToPixel("100dp")}px",
                    $"100sp => {GraphicsTypeManager.Instance.ConvertScriptToPixel("100sp")}px",
                };
                foreach (var info in infoLog)
                {
                    Log.Info(Resources.LogTag, "Scalable Info: " + info);
                }
            });
            task.RunSynchronously();
            return task;
        }


        private void Initialize()
        {
            viewManager = new ViewManager();
            // All four fixed orientations are listed, together with NoOrientationPreference, so
            // the window may turn to any of them.
            List<Window.WindowOrientation> orientationList = new List<Window.WindowOrientation>
            {
                Window.WindowOrientation.Landscape,
                Window.WindowOrientation.LandscapeInverse,
                Window.WindowOrientation.NoOrientationPreference,
                Window.WindowOrientation.Portrait,
                Window.WindowOrientation.PortraitInverse,
            };
            Window.Instance.SetAvailableOrientations(orientationList);
        }

        static void Main(string[] args)
        {
            Program app = new Program();
            // Run starts the application's main loop, and that loop is what calls OnCreate.
            app.Run(args);
        }
    }
}
