/*
 * Shows the home screen wallpaper as an image that fills the window and keeps it in step with the
 * system setting. The constructor builds the image view, adds it to the window, loads the current
 * wallpaper once and then subscribes to the wallpaper-changed event, whose handler runs the same
 * loading method. That method maps one default file name to an image bundled with the app, points
 * the view at the chosen path and reloads it. Any exception there is logged and not thrown, so a
 * failed read or load never ends the app.
 */
using System;
using Tizen;
using Tizen.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using HomeScreenApp.Common;
namespace HomeScreenApp.Manager
{
    internal class ViewManager
    {
        private ImageView HomeScreenView;
        private string HomeScreenWallpaper { get; set; }

        public ViewManager()
        {
            // The view stretches to the window on both axes, and FitInside scales the image to fit
            // inside it without cropping.
            HomeScreenView = new ImageView()
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                Layout = new RelativeLayout(),
                FittingMode = FittingModeType.FitInside,
                };

            Window.Instance.Add(HomeScreenView);
            
            // The event fires only on later changes, so the current wallpaper is loaded once here.
            SetHomeScreenWallpaper();
            SystemSettings.WallpaperHomeScreenChanged += OnHomeScreenWallpaperChanged;
        }

        private void OnHomeScreenWallpaperChanged(object sender, WallpaperHomeScreenChangedEventArgs e)
        {
            SetHomeScreenWallpaper();
        }

        private void SetHomeScreenWallpaper()
        {
            try
            {
                string wallpaper = SystemSettings.WallpaperHomeScreen;
                string fileName = System.IO.Path.GetFileName(wallpaper);
                // Only the file name is compared, so home_001.png in any folder is replaced by the
                // bundled default_bg.png.
                if (fileName == "home_001.png") {
                    HomeScreenWallpaper = "*Resource*/images/default_bg.png";
                } else {
                    // Any other wallpaper is loaded from the path that the setting points to.
                    HomeScreenWallpaper = wallpaper;
                }
                Log.Info(Resources.LogTag, HomeScreenWallpaper);
                HomeScreenView.ResourceUrl = HomeScreenWallpaper;
                // Setting the URL alone is not relied on; Reload makes the view load the new image
                // now.
                HomeScreenView.Reload();
            }
            catch (ArgumentException ex)
            {
                Log.Error(Resources.LogTag, "ArgumentException: " + ex.Message);
            }
            catch (NotSupportedException ex)
            {
                Log.Error(Resources.LogTag, "NotSupportedException: " + ex.Message);
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(Resources.LogTag, "InvalidOperationException: " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error(Resources.LogTag, "UnauthorizedAccessException Exception: " + ex.Message);
            }
            catch
            {
                // Any other exception is logged too, so nothing escapes this method, including
                // when it runs from the event handler.
                Log.Error(Resources.LogTag, "Catch Unknown Exception: ");
            }
        }
    }

}
