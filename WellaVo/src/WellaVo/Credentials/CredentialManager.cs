/*
 * Declares P/Invoke bindings to the Windows Credential Manager functions in advapi32 (read, write,
 * enumerate, delete, free), plus two layouts of the CREDENTIALW record. Credential lets the
 * marshaller convert its string fields on each call. NativeCredential instead holds raw pointers
 * that FromCredential allocates up front for the pointer-based CredWrite overload. Buffers
 * returned by CredRead or CredEnumerate belong to the system and are released with CredFree.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using a;

namespace WellaVo.Credentials;

internal static class CredentialManager
{
    /// <summary>
    /// Pointer-field mirror of CREDENTIALW; field order must stay as declared because the layout is
    /// sequential and must match the native struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NativeCredential
    {
        public uint Flags;

        public CredentialType Type;

        public IntPtr TargetName;

        public IntPtr Comment;

        public FILETIME LastWritten;

        public uint CredentialBlobSize;

        public IntPtr CredentialBlob;

        public uint Persist;

        public uint AttributeCount;

        public IntPtr Attributes;

        public IntPtr TargetAlias;

        public IntPtr UserName;

        /// <summary>
        /// Each of the four StringToCoTaskMemUni calls allocates unmanaged memory that the returned
        /// struct now owns; it stays allocated until passed to Marshal.FreeCoTaskMem.
        /// </summary>
        public static NativeCredential FromCredential(Credential credential)
        {
            var native = default(NativeCredential);
            native.AttributeCount = (uint)f.ciz(0);
            native.Attributes = IntPtr.Zero;
            native.Comment = Marshal.StringToCoTaskMemUni(credential.Comment);
            native.TargetAlias = IntPtr.Zero;
            native.Type = credential.Type;
            native.Persist = (uint)credential.Persist;
            // Copied from the caller rather than derived from the blob string; for UTF-16 text the
            // byte size is twice the character count, so "abc" needs 6.
            native.CredentialBlobSize = credential.CredentialBlobSize;
            native.TargetName = Marshal.StringToCoTaskMemUni(credential.TargetName);
            native.CredentialBlob = Marshal.StringToCoTaskMemUni(credential.CredentialBlob);
            native.UserName = Marshal.StringToCoTaskMemUni(credential.UserName);
            return native;
        }
    }

    /// <summary>
    /// Numbering starts at 1 so the members line up with the Win32 CRED_TYPE values 1 to 4.
    /// </summary>
    public enum CredentialType : uint
    {
        Generic = 1u,
        DomainPassword,
        DomainCertificate,
        DomainVisiblePassword
    }

    /// <summary>
    /// Values 1 to 3 follow the Win32 CRED_PERSIST constants.
    /// </summary>
    public enum CredentialPersistence : uint
    {
        Session = 1u,
        LocalMachine,
        Enterprise
    }

    /// <summary>
    /// Same layout as NativeCredential, but its string fields are marshalled as UTF-16 by the
    /// runtime because of CharSet.Unicode.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Credential
    {
        public uint Flags;

        public CredentialType Type;

        public string TargetName;

        public string Comment;

        public FILETIME LastWritten;

        public uint CredentialBlobSize;

        public string CredentialBlob;

        public CredentialPersistence Persist;

        public uint AttributeCount;

        public IntPtr Attributes;

        public string TargetAlias;

        public string UserName;
    }

    /// <summary>
    /// The explicit LPWStr marshalling overrides CharSet.Ansi, so the target goes out as UTF-16 to
    /// match the W entry point; ExactSpelling stops any A/W suffix being added.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, EntryPoint = "CredDeleteW")]
    public static extern int CredDelete([MarshalAs(UnmanagedType.LPWStr)] string target, uint type, uint flags);

    /// <summary>
    /// Passing zero as the filter asks for every credential; count and credentials receive the
    /// number found and one system buffer of pointers, released with a single CredFree.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, EntryPoint = "CredEnumerateW")]
    public static extern int CredEnumerate(nint filter, int flags, ref int count, ref nint credentials);

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, EntryPoint = "CredEnumerateW")]
    public static extern int CredEnumerate([MarshalAs(UnmanagedType.LPWStr)] string filter, int flags, ref int count, ref nint credentials);

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, EntryPoint = "CredFree")]
    public static extern int CredFree(nint buffer);

    /// <summary>
    /// On success the out pointer refers to a system-allocated CREDENTIALW that stays valid until
    /// CredFree is called on it.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredReadW")]
    public static extern bool CredRead(string target, CredentialType type, int reservedFlag, out nint credential);

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredWriteW")]
    public static extern bool CredWrite([In] ref Credential credential, [In] uint flags);

    /// <summary>
    /// Sends the preallocated pointers from FromCredential as they are, so no string conversion
    /// happens during the call.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredWriteW")]
    public static extern bool CredWrite([In] ref NativeCredential credential, [In] uint flags);
}
