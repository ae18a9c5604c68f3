/*
 * Bundles a form label with an associated object, an integer type code and a minimum OS major and
 * minor version. The three-argument constructor sets both version fields to zero.
 */
using System.Windows.Forms;

namespace Minimalist_Final
{
    struct RegDataFieldPair
    {
        public Label label;
        public object obj;
        public int type;
        public int minOSMajorVersion;
        public int minOSMinorVersion;
        public RegDataFieldPair(Label l, object o, int t, int minOSMajor, int minOSMinor)
        {
            label = l;
            obj = o;
            type = t;
            minOSMajorVersion = minOSMajor;
            minOSMinorVersion = minOSMinor;
        }
        public RegDataFieldPair(Label l, object o, int t)
        {
            label = l;
            obj = o;
            type = t;
            minOSMajorVersion = 0;
            minOSMinorVersion = 0;
        }
    }
}
