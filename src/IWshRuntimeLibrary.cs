/*
 * Declares COM interfaces through which managed code drives a scripting runtime's native folder
 * objects. Each method is dispatched by its DispId to the native object, not implemented here.
 * Folder collections are enumerated by adapting the native enumerator to IEnumerator, and an enum
 * supplies file-open modes.
 */
namespace IWshRuntimeLibrary
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DefaultMember makes Path the default member for late-bound access.
    /// </summary>
    [ComImport, DefaultMember("Path"), Guid("C7C3F5A2-88A3-11D0-ABCB-00A0C90FFFC0"), TypeLibType(4304)]
    public interface IFolder
    {
        /// <summary>
        /// Force is false when the caller omits it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1201)]
        void Delete([In, Optional, DefaultParameterValue(false)] bool Force);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1203)]
        void Copy([In, MarshalAs(UnmanagedType.BStr)] string Destination, [In, Optional, DefaultParameterValue(true)] bool OverWriteFiles);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1205)]
        void Move([In, MarshalAs(UnmanagedType.BStr)] string Destination);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1101)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TextStream CreateTextFile([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, Optional, DefaultParameterValue(true)] bool Overwrite, [In, Optional, DefaultParameterValue(false)] bool Unicode);
    }

    [ComImport, Guid("C7C3F5A3-88A3-11D0-ABCB-00A0C90FFFC0"), TypeLibType(4304)]
    public interface IFolderCollection : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder Add([In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// DispId -4 is the standard new-enum slot, and the custom marshaler wraps the returned
        /// native enumerator as an IEnumerator so foreach works.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4), TypeLibFunc(0x41)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// These explicit values go unchanged to native calls, so they must not be renumbered.
    /// </summary>
    public enum IOMode
    {
        ForAppending = 8,
        ForReading = 1,
        ForWriting = 2
    }
}
