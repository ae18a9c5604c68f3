/*
 * Holds a display text, a service name and an integer OS value; the two-argument constructor sets
 * that value to -1.
 */
namespace Minimalist_Final
{
    struct Service
    {
        public string text;
        public string serviceName;
        public int os;
        public Service(string t, string sn, int o)
        {
            text = t;
            serviceName = sn;
            os = o;
        }
        public Service(string t, string sn)
        {
            text = t;
            serviceName = sn;
            os = -1;
        }
    }
}
