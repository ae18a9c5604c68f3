/*
 * Groups a form, a service value held as ValueType, and a disable flag into one value.
 */
using System;
using System.Windows.Forms;

namespace Minimalist_Final
{
    struct ThreadDataServiceAction
    {
        public Form form;
        public ValueType service;
        public bool disable;
        public ThreadDataServiceAction(Form f, ValueType s, bool d)
        {
            form = f;
            service = s;
            disable = d;
        }
    }
}
