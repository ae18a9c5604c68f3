/*
 * Describes one system setting by a title, a get code, a set code and a parameter value, with a
 * minimum OS major and minor version and a special flag. Each constructor assigns every field:
 * versions default to zero when not given, and special defaults to false.
 */
namespace Minimalist_Final
{
    struct SystemParametersInfoPair
    {
        public string title;
        public int get, set, param;
        public int minOSMajorVersion;
        public int minOSMinorVersion;
        public bool special;
        public SystemParametersInfoPair(string t, int g, int s, int p)
        {
            title = t;
            get = g;
            set = s;
            param = p;
            minOSMajorVersion = 0;
            minOSMinorVersion = 0;
            special = false;
        }
        public SystemParametersInfoPair(string t, int g, int s, int p, bool sp)
        {
            title = t;
            get = g;
            set = s;
            param = p;
            minOSMajorVersion = 0;
            minOSMinorVersion = 0;
            special = sp;
        }
        public SystemParametersInfoPair(string t, int g, int s, int p, int minOSMajor, int minOSMinor)
        {
            title = t;
            get = g;
            set = s;
            param = p;
            minOSMajorVersion = minOSMajor;
            minOSMinorVersion = minOSMinor;
            special = false;
        }
    }
    
}
