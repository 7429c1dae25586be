/*
 * Wraps native share functions linked into the iOS build. Each public method passes its arguments
 * unchanged to the matching _-prefixed native entry point. Completed and Cancelled turn a platform
 * string into the OnShareCompleted and OnShareCancelled events.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class iOSShare : UnityEngine.MonoBehaviour
{
    // Private Methods --------------------------------------------------------

    [DllImport("__Internal", EntryPoint = "_handshake")]
    static private extern void _handshake();

    /// <summary>
    /// __Internal binds to functions statically linked into the app, so these resolve only in an
    /// iOS player build.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_postToInstagram")]
    static private extern void _postToInstagram(string message, byte[] imageByteArr, int imageWidth, int imageHeight);

    [DllImport("__Internal", EntryPoint = "_postToTwitter")]
    static private extern void _postToTwitter(string message, byte[] imageByteArr, int imageWidth, int imageHeight);

    [DllImport("__Internal", EntryPoint = "_postToFacebook")]
    static private extern void _postToFacebook(string message, byte[] imageByteArr, int imageWidth, int imageHeight);
    
    [DllImport("__Internal", EntryPoint = "_sendEmail")]
    static private extern void _sendEmail(string subject, string message, byte[] imageByteArr, int imageWidth, int imageHeight);

    [DllImport("__Internal", EntryPoint = "_print")]
    static private extern void _print(byte[] imageByteArr, int imageWidth, int imageHeight);

    [DllImport("__Internal", EntryPoint = "_copy")]
	static private extern void _copy(byte[] imageByteArr, int imageWidth, int imageHeight);

    // Public Events ----------------------------------------------------------
    public event System.Action<string> OnShareCompleted;
    /// <summary>
    /// Handlers receive the same platform string that Cancelled was given.
    /// </summary>
    public event System.Action<string> OnShareCancelled;


    // Public Methods ---------------------------------------------------------
    public void HandShake()
    {
        _handshake();
    }

    public void PostToInstagram(string message, byte[] imageByteArr, int imageWidth, int imageHeight)
    {
        _postToInstagram(message, imageByteArr, imageWidth, imageHeight);
    }

    public void PostToTwitter(string message, byte[] imageByteArr, int imageWidth, int imageHeight)
    {
        _postToTwitter(message, imageByteArr, imageWidth, imageHeight);
    }

    public void PostToFacebook(string message, byte[] imageByteArr, int imageWidth, int imageHeight)
    {
        _postToFacebook(message, imageByteArr, imageWidth, imageHeight);
    }

    public void SendEmail(string subject, string message, byte[] imageByteArr, int imageWidth, int imageHeight)
    {
        _sendEmail(subject, message, imageByteArr, imageWidth, imageHeight);
    }

    public void Print(byte[] imageByteArr, int imageWidth, int imageHeight)
    {
        _print(imageByteArr, imageWidth, imageHeight);
    }
    public void Copy(byte[] imageByteArr, int imageWidth, int imageHeight)
    {
        _copy(imageByteArr, imageWidth, imageHeight);
    }

    /// <summary>
    /// Raising the event is skipped when no handler is subscribed, so calling this with no
    /// listeners is harmless.
    /// </summary>
    void Completed(string platform)
    {
        if (OnShareCompleted != null)
            OnShareCompleted(platform);
    }

    /// <summary>
    /// Mirrors Completed for the cancel path, with the same null check before raising the event.
    /// </summary>
    void Cancelled(string platform)
    {
        if (OnShareCancelled != null)
            OnShareCancelled(platform);
    }
}
