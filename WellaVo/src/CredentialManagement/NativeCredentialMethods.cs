/*
 * Declares the Windows Credential Manager entry points in advapi32 (read, delete, enumerate, free
 * and write) and the structures that mirror the Win32 CREDENTIAL record they exchange. CREDENTIAL
 * holds managed strings, while NativeCredential holds raw pointers. FromCredential turns the first
 * into the second so it can be passed to the CredWrite overload that takes a NativeCredential.
 * Buffers returned by CredRead and CredEnumerate belong to the system and are released with
 * CredFree.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace CredentialManagement
{
    internal static class NativeCredentialMethods
    {
        #region dll calls

        /// <summary>
        /// Returns true on success and sets credential to a system-allocated CREDENTIAL block,
        /// which is released with CredFree. SetLastError lets Marshal.GetLastWin32Error report why
        /// a call returned false.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern bool CredRead(string target, CredentialType type, int flags, out IntPtr credential);
        /// <summary>
        /// The target is marshalled explicitly as LPWStr to match the wide CredDeleteW entry point,
        /// despite the Ansi CharSet. The type goes in as a raw uint, so a CredentialType must be
        /// cast, and a nonzero return means success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "CredDeleteW", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        static public extern int CredDelete([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string target, uint type, uint reservedFlag);
        /// <summary>
        /// On success, count receives the number of matches and credentials points to a
        /// system-allocated array of that many CREDENTIAL pointers, which is released with one
        /// CredFree call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "CredEnumerateW", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int CredEnumerate([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string filter, int flags, ref int count, ref IntPtr credentials);

        /// <summary>
        /// This overload takes the filter as a raw pointer, so IntPtr.Zero can be passed to
        /// enumerate every credential instead of those matching a pattern.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "CredEnumerateW", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int CredEnumerate(System.IntPtr filter, int flags, ref int count, ref IntPtr credentials);

        /// <summary>
        /// Releases a buffer handed out by CredRead or CredEnumerate.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "CredFree", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int CredFree(System.IntPtr buffer);
        // 调用API里写入新的凭证
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern bool CredWrite([System.Runtime.InteropServices.In] ref CREDENTIAL credential, [System.Runtime.InteropServices.In] uint flags);
        // 调用API里写入新的凭证
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern bool CredWrite([System.Runtime.InteropServices.In] ref NativeCredential credential, [System.Runtime.InteropServices.In] uint flags);

        # endregion

        /// <summary>
        /// Field order and widths follow the Win32 CREDENTIAL layout, with every string as an
        /// IntPtr, so the caller controls the unmanaged memory handed to CredWriteW.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NativeCredential
        {
            public uint Flags;
            public CredentialType Type; // .Generic for the Windows Creds
            public IntPtr TargetName; // Target for the Credential
            public IntPtr Comment;  // Comment    
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public uint CredentialBlobSize;    // Count of bytes, not length
            public IntPtr CredentialBlob; // Secret / Password
            public uint PersistenceType;
            public uint AttributeCount;
            public IntPtr Attributes;
            public IntPtr TargetAlias;
            public IntPtr UserName;
            /// <summary>
            /// Copies each string field into new COM task memory as UTF-16, and the caller owns
            /// these allocations until Marshal.FreeCoTaskMem. Attributes, alias and flags are
            /// zeroed. CredentialBlobSize is taken unchanged from cred, so it must already be the
            /// password's byte count: "abc" is 3 UTF-16 chars, so 6 bytes. The API reads only that
            /// many bytes and ignores the terminator the allocation adds.
            /// </summary>
            public static NativeCredential FromCredential(CREDENTIAL cred)
            {
                // Populate as much as we can        
                NativeCredential returnStruct = new();
                returnStruct.AttributeCount = 0;
                returnStruct.Attributes = IntPtr.Zero;
                returnStruct.Comment = Marshal.StringToCoTaskMemUni(cred.Comment);
                returnStruct.TargetAlias = IntPtr.Zero;
                returnStruct.Type = cred.Type;
                returnStruct.Flags = 0;
                returnStruct.TargetName = Marshal.StringToCoTaskMemUni(cred.TargetName);
                returnStruct.CredentialBlobSize = cred.CredentialBlobSize;
                returnStruct.CredentialBlob = Marshal.StringToCoTaskMemUni(cred.Password);
                // The enum is cast to uint because this struct stores persistence as a plain
                // number in the native slot.
                returnStruct.PersistenceType = (uint)cred.PersistenceType;
                returnStruct.UserName = Marshal.StringToCoTaskMemUni(cred.UserName);
                return returnStruct;
            }
        }

        /// <summary>
        /// The numeric values are passed straight to the API as the credential type, so they must
        /// keep the Win32 numbering.
        /// </summary>
        public enum CredentialType : uint
        {
            Generic = 1,
            DomainPassword = 2,
            DomainCertificate = 3,
            DomainVisiblePassword = 4,
        }

        /// <summary>
        /// These values are cast to uint for PersistenceType in NativeCredential, so their numbers
        /// are what the API receives.
        /// </summary>
        public enum CredPersistenceType : uint
        {
            Session = 1,
            LocalMachine = 2,
            Enterprise = 3,
        }

        /// <summary>
        /// This is the managed-string form of the record. Password sits in the blob slot, and the
        /// Unicode CharSet makes each string marshal as UTF-16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CREDENTIAL
        {
            public uint Flags;
            public CredentialType Type;
            public string TargetName;
            public string Comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public uint CredentialBlobSize;
            public string Password;
            public CredPersistenceType PersistenceType;
            public uint AttributeCount;
            public IntPtr Attributes;
            public string TargetAlias;
            public string UserName;
        }
    }
}
