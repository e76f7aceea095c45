/*
 * Holds the tag that every log call in the app passes to Tizen logging.
 */
namespace HomeScreenApp.Common
{
    internal class Resources
    {
        public const string LogTag = "HOMESCREEN";
        public Resources()
        {
        }
    }
}
