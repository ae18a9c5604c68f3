/*
 * Holds one set of tweak settings: delay, history and timeout values as strings, three integer
 * settings, and an array of on/off visual flags.
 */
namespace Minimalist_Final
{
    struct TweaksData
    {
        public string menuShowDelay;
        public string programHistory;
        public string jumplistHistory;
        public string multibootTimeout;
        public string killAppTimeout;
        public string killServiceTimeout;
        public string hungAppTimeout;
        public int autoEndTasks;
        public int uac;
        public int adminPrompt;
        public bool[] visualTweaks;
    }
}
