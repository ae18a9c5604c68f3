/* Stand-in for the Windows Script Host Object Model (IWshRuntimeLibrary, a COM library that Linux can't load):
 * just the types that Minimalist names. CreateShortcut reads the target out of the .lnk file itself (Shell Link format). */
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface Folder
    {
    }

    public interface TextStream
    {
    }

    public interface IWshShortcut
    {
        string TargetPath { get; }
    }

    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell, IWshShortcut
    {
        public string TargetPath { get; private set; }

        //the target is the LinkInfo's local base path followed by its common path suffix
        public object CreateShortcut(string PathLink)
        {
            WshShellClass shortcut = new WshShellClass();
            shortcut.TargetPath = "";
            byte[] link = File.Exists(PathLink) ? File.ReadAllBytes(PathLink) : new byte[0];
            if (link.Length < 0x4C || BitConverter.ToInt32(link, 0) != 0x4C)
            {
                return shortcut;
            }
            int flags = BitConverter.ToInt32(link, 0x14);
            int offset = 0x4C;
            if ((flags & 1) != 0)
            {
                offset += 2 + BitConverter.ToUInt16(link, offset);
            }
            if ((flags & 2) != 0 && (BitConverter.ToInt32(link, offset + 8) & 1) != 0)
            {
                shortcut.TargetPath = ReadString(link, offset + BitConverter.ToInt32(link, offset + 16))
                    + ReadString(link, offset + BitConverter.ToInt32(link, offset + 24));
            }
            return shortcut;
        }

        static string ReadString(byte[] link, int start)
        {
            int end = Array.IndexOf(link, (byte)0, start);
            return Encoding.Default.GetString(link, start, end - start);
        }
    }
}
