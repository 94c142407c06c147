/*
 * Saves a password string under a generated target name and reads it back through the native
 * credential functions imported from NativeMethods. Both public methods append the settings
 * subdirectory to the key and then prefix it in GenerateKey, so TryGetPassword finds a password
 * from TryStorePassword only under the same key and subdirectory. Reading wraps the returned
 * native pointer in CredentialHandle, which copies the native record into a managed Credential and
 * frees the pointer when disposed.
 */
using System;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

using WellaVo.Settings;

using static NativeMethods;

namespace WellaVo.Managers;

public static class CredentialManager
{
    public static bool TryGetPassword(string key, out string password)
    {
        bool result;

        // With an empty subdirectory the key stays as given, so "Pwd" becomes "WellaVoPwd";
        // TryStorePassword applies the same suffix so both sides agree.
        if (SettingsManager.LocalApplicationSubDirectory != string.Empty)
        {
            key += SettingsManager.LocalApplicationSubDirectory;
        }

        if (CredRead(
                GenerateKey(key),
                CredentialType.Generic,
                0,
                out nint credPointer))
        {
            using CredentialHandle credentialHandle = new(credPointer);

            // GetCredential copies every string into managed memory, so they stay valid after the
            // using declaration frees the native buffer when the block exits.
            var credential = credentialHandle.GetCredential();

            password = credential.CredentialBlob;

            result = true;
        }
        else
        {
            // On failure the out value is null, so callers must check the return value before
            // using it.
            password = null;
            result = false;
        }

        return
            result;
    }

    public static bool TryStorePassword(string key, string password)
    {
        if (SettingsManager.LocalApplicationSubDirectory != string.Empty)
        {
            key += SettingsManager.LocalApplicationSubDirectory;
        }

        // The blob size is the UTF-16 byte count, twice the character count: "abc" gives 6, which
        // GetCredential halves back to 3 characters.
        Credential credential = new()
        {
            Type = CredentialType.Generic,
            TargetName = GenerateKey(key),
            CredentialBlobSize = (uint)System.Text.Encoding.Unicode.GetBytes(password).Length,
            CredentialBlob = password,
            Persist = CredentialPersist.LocalMachine,
            Comment = App.GetResource("TR_CMTCreatedByWellaVo")
        };

        var nativeCredential = CredTypes.FromCredential(credential);

        // Write out the credential to the Generic Credential store
        var result = CredWrite(
            ref nativeCredential,
            0);

        return
            result;
    }

    /// <summary>
    /// Key "Pwd" with subfolder "Dev" becomes "WellaVoPwdDev".
    /// </summary>
    private static string GenerateKey(string genericTargetName) =>
        @"WellaVo" + genericTargetName;

    internal sealed class CredentialHandle : CriticalHandleZeroOrMinusOneIsInvalid
    {
        internal CredentialHandle(nint preexistingHandle)
        {
            SetHandle(preexistingHandle);
        }

        internal Credential GetCredential()
        {
            Credential credential;

            if (IsInvalid)
            {
                throw new InvalidOperationException("Credential Handle is Invalid");
            }

            CredTypes credentialTgt =
                Marshal.PtrToStructure<CredTypes>(handle);

            credential = new()
            {
                CredentialBlobSize = credentialTgt.CredentialBlobSize
            };

            // An empty blob leaves CredentialBlob unassigned instead of reading from the native
            // pointer.
            if (credential.CredentialBlobSize > 0)
            {
                credential.CredentialBlob = Marshal.PtrToStringUni(
                    credentialTgt.CredentialBlob,
                    (int)credentialTgt.CredentialBlobSize / 2);
            }
            credential.Comment = Marshal.PtrToStringUni(credentialTgt.Comment);
            credential.UserName = Marshal.PtrToStringUni(credentialTgt.UserName);
            credential.TargetAlias = Marshal.PtrToStringUni(credentialTgt.TargetAlias);
            credential.TargetName = Marshal.PtrToStringUni(credentialTgt.TargetName);
            credential.Persist = credentialTgt.Persist;
            credential.Type = credentialTgt.Type;
            credential.Attributes = credentialTgt.Attributes;

            return
                credential;
        }

        /// <summary>
        /// The native buffer is freed only when the handle is neither zero nor minus one, as the
        /// base class defines invalid.
        /// </summary>
        protected override bool ReleaseHandle() =>
            !IsInvalid && CredFree(handle);
    }
}
