/*
 * Reads and writes generic passwords in the Windows Credential Manager under targets of the form
 * WellaVo\key, with both methods applying the same subdirectory suffix so a read finds what a
 * write stored. Reading wraps the buffer returned by CredRead in a critical handle, which copies
 * the fields into managed strings and frees the native memory with CredFree.
 */
using WellaVo.Settings;
using WellaVo.Utils;
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;
using advapi32 = CredentialManagement.NativeCredentialMethods;

namespace WellaVo.Managers;

public static class CredentialManager
{
    public static bool TryGetPassword(string key, out string password)
    {
        // Installations outside the default subdirectory append its name to the key, so each
        // folder keeps separate passwords; key "Login" with subdirectory "Beta" reads
        // "WellaVo\LoginBeta".
        if (SettingsManager.LocalApplicationSubDirectory != Const.BOTTY) key += SettingsManager.LocalApplicationSubDirectory;

        // On success CredRead allocates the buffer, and the pointer goes into a Credential at once
        // so the finally block frees it even if copying throws.
        if (advapi32.CredRead(target: GetTarget(key), type: advapi32.CredentialType.Generic, flags: 0, credential: out IntPtr ptrCredential))
        {
            Credential credential = new Credential(ptrCredential);
            try
            {
                advapi32.CREDENTIAL cred = credential.GetCredentials();
                password = cred.Password;
                return true;
            }
            finally
            {
                credential?.Dispose();
            }
        }

        // A missing or unreadable credential yields null with false.
        password = null;
        return false;
    }

    public static bool TryStorePassword(string key, string password)
    {
        if (SettingsManager.LocalApplicationSubDirectory != Const.BOTTY) key += SettingsManager.LocalApplicationSubDirectory;

        advapi32.CREDENTIAL cred = new advapi32.CREDENTIAL();
        cred.TargetName = GetTarget(key);
        cred.Comment = "Managed by WellaVo";
        cred.Type = advapi32.CredentialType.Generic;
        cred.PersistenceType = advapi32.CredPersistenceType.LocalMachine;
        // The blob size counts UTF-16 bytes, two per char, which GetCredentials divides back by
        // sizeof(char), so "abc" gives 6.
        cred.CredentialBlobSize = (uint)Encoding.Unicode.GetBytes(password).Length;
        cred.Password = password;

        advapi32.NativeCredential credential = advapi32.NativeCredential.FromCredential(cred);

        // Flags 0 creates the credential or overwrites one with the same target and type, and the
        // result reports whether CredWrite succeeded.
        return advapi32.CredWrite(ref credential, 0);
    }

    private static string GetTarget( string key) => $"WellaVo\\{key}";

    /// <summary>
    /// Holds the pointer returned by CredRead, and the base class treats 0 and -1 as invalid.
    /// </summary>
    internal sealed class Credential : CriticalHandleZeroOrMinusOneIsInvalid
    {
        internal Credential(IntPtr preexistingHandle) => SetHandle(preexistingHandle);

        internal advapi32.CREDENTIAL GetCredentials()
        {
            if (IsInvalid) throw new InvalidOperationException("Invalid CriticalHandle!");

            advapi32.NativeCredential data = (advapi32.NativeCredential)Marshal.PtrToStructure(handle, typeof(advapi32.NativeCredential));
            advapi32.CREDENTIAL credential = default;

            credential.CredentialBlobSize = data.CredentialBlobSize;

            // An empty blob leaves Password null, and otherwise 6 bytes become 3 characters.
            if (data.CredentialBlobSize > 0)
                credential.Password = Marshal.PtrToStringUni(data.CredentialBlob, (int)data.CredentialBlobSize / sizeof(char));

            credential.Comment = Marshal.PtrToStringUni(data.Comment);
            credential.TargetAlias = Marshal.PtrToStringUni(data.TargetAlias);
            credential.TargetName = Marshal.PtrToStringUni(data.TargetName);
            credential.PersistenceType = (advapi32.CredPersistenceType)data.PersistenceType;
            credential.Flags = data.Flags;
            credential.Type = data.Type;
            credential.UserName = Marshal.PtrToStringUni(data.UserName);

            return credential;
        }

        protected override bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                // The handle field still holds the pointer after SetHandleAsInvalid, so CredFree
                // releases the buffer CredRead allocated.
                SetHandleAsInvalid();
                advapi32.CredFree(handle);
                return true;
            }

            return false;
        }
    }
}
