/*
 * Declares plain enums and structs matching values and memory layouts used by the Steamworks API,
 * for passing data between managed code and the native library.
 */
using System;
using System.Runtime.InteropServices;
namespace Steamworks
{
    /// <summary>
    /// Bit flags, so several changes can be combined in one value; Left together with Kicked gives
    /// 2 | 8 = 10.
    /// </summary>
    [FlagsAttribute]
    public enum EChatMemberStateChange
    {
        k_EChatMemberStateChangeEntered = 1,
        k_EChatMemberStateChangeLeft = 2,
        k_EChatMemberStateChangeDisconnected = 4,
        k_EChatMemberStateChangeKicked = 8,
        k_EChatMemberStateChangeBanned = 16
    }

    /// <summary>
    /// Sequential layout with 8-byte packing keeps the fields at the offsets the native side
    /// expects.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct CallbackMsg_t
    {
        public int m_hSteamUser;

        public int m_iCallback;

        public IntPtr m_pubParam;

        public int m_cubParam;
    }

    [FlagsAttribute]
    public enum EChatSteamIDInstanceFlags
    {
        /// <summary>
        /// The low 12 bits (4095 = 0xFFF) hold the account instance, and the flag bits sit above
        /// them, for example 524288 = 1 &lt;&lt; 19.
        /// </summary>
        k_EChatAccountInstanceMask = 4095,
        k_EChatInstanceFlagClan = 524288,
        k_EChatInstanceFlagLobby = 262144,
        k_EChatInstanceFlagMMSLobby = 131072
    }

    public enum EAppReleaseState
    {
        k_EAppReleaseState_Unknown,
        k_EAppReleaseState_Unavailable,
        k_EAppReleaseState_Prerelease,
        k_EAppReleaseState_PreloadOnly,
        k_EAppReleaseState_Released
    }

    public enum AudioPlayback_Status
    {
        AudioPlayback_Undefined,
        AudioPlayback_Playing,
        AudioPlayback_Paused,
        AudioPlayback_Idle
    }

    /// <summary>
    /// Pack = 1 keeps both bytes adjacent, so the struct is two bytes long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ControllerDigitalActionData_t
    {
        public byte bState;
        public byte bActive;
    }

    public enum ECheckFileSignature
    { 
        k_ECheckFileSignatureInvalidSignature = 0, 
        k_ECheckFileSignatureValidSignature,
        k_ECheckFileSignatureFileNotFound, 
        k_ECheckFileSignatureNoSignaturesFoundForThisApp,
        k_ECheckFileSignatureNoSignaturesFoundForThisFile,
    }
}
