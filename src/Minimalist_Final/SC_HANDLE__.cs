namespace Minimalist_Final
{
    //opaque handle of the service control manager and of its services
    struct SC_HANDLE__
    {
        public int unused;
    }
}
