/*
 * Gives C# access to Android APIs through Unity's JNI bridge. Java classes are resolved with the
 * main thread's context class loader, and the current activity is read from the Unity player
 * class. Native alerts and share sheets can be requested from any thread: each request pushes its
 * arguments onto a locked queue and posts a runnable to the activity's UI thread, which pops one
 * entry per run and builds the dialog or chooser intent there. Alert button presses and
 * cancellations come back through Java listener proxies that send a numeric code to a Unity
 * GameObject. The nullable call helpers turn the JNI null-object exception into a C# null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ElneRex;
using I2.Loc;
using UnityEngine;

namespace ElneRex
{
public class RalsaTro_AndroidJava
{
    /// <summary>
    /// Fetched once, when the type is first used, by asking the main Looper's thread for its
    /// context class loader; every class resolved through NewAndroidJavaClass goes through this
    /// loader.
    /// </summary>
    private static AndroidJavaObject gClassLoader = getMainClassLoader();
    private static AndroidJavaClass gClassClass = new AndroidJavaClass("java.lang.Class");

    public static AndroidJavaClass NewAndroidJavaClass(string className)
    {
        // Calls Class.forName(name, true, loader), so the class is initialized and lookups from
        // any thread use the loader the main thread sees.
        return gClassClass.CallStatic<AndroidJavaClass>("forName", new object[] { className, true, gClassLoader });
    }

    public static AndroidJavaClass GetUnityPlayerClass()
    {
        return NewAndroidJavaClass("com.unity3d.player.UnityPlayer");
    }

    public static AndroidJavaObject GetCurrentActivity()
    {
        AndroidJavaClass unityPlayerClass = GetUnityPlayerClass();
        // Read from the player class's static field on every call rather than cached, so it
        // reflects whichever activity the player currently holds.
        AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

        return currentActivity;
    }

    /// <summary>
    /// Returns null instead of throwing when the call fails with the message
    /// isAndroidJavaObjectNullPtrException matches; any other exception is rethrown by the bare
    /// throw with its stack trace intact.
    /// </summary>
    public static AndroidJavaObject CallNullableMethod(AndroidJavaObject obj, string methodName, params object[] args)
    {
        AndroidJavaObject result = null;
        try
        {
            result = obj.Call<AndroidJavaObject>(methodName, args);
        }
        catch (Exception e)
        {
            if (!isAndroidJavaObjectNullPtrException(e))
                throw;
        }
        return result;
    }

    /// <summary>
    /// Same as CallNullableMethod, but invokes a static method, so obj is expected to wrap a Java
    /// class.
    /// </summary>
    public static AndroidJavaObject CallNullableStaticMethod(AndroidJavaObject obj, string methodName, params object[] args)
    {
        AndroidJavaObject result = null;
        try
        {
            result = obj.CallStatic<AndroidJavaObject>(methodName, args);
        }
        catch (Exception e)
        {
            if (!isAndroidJavaObjectNullPtrException(e))
                throw;
        }
        return result;
    }

    /// <summary>
    /// Carries alert arguments from ShowNativeAlert to the UI-thread runnable; each call adds one
    /// entry and posts one runnable, so entries are consumed in posting order.
    /// </summary>
    private static Queue<string[]> m_NativeAlertQueue = new Queue<string[]>();

    public static void ShowNativeAlert(string title, string message, string cancelButton, string otherButton)
    {
        AndroidJavaObject currentActivity = GetCurrentActivity();

        var args = new string[] { title, message, cancelButton, otherButton };
        // Locked on SyncRoot because the calling thread and the UI thread both use the queue.
        lock (((ICollection)m_NativeAlertQueue).SyncRoot)
        {
            m_NativeAlertQueue.Enqueue(args);
        }
        // The runnable takes no arguments, so they travel through the queue; the enqueue has to
        // come before the post so the entry is there when the runnable dequeues.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(showNativeAlertOnUiThread));
    }

    /// <summary>
    /// Base for the Java listener proxies: it stores the button code in the string form
    /// UnitySendMessage takes and forwards it when Java invokes the listener method.
    /// </summary>
    private class NativeAlertCallback : AndroidJavaProxy
    {
        private readonly string data;

        protected NativeAlertCallback(string javaInterface, int code) : base(javaInterface)
        {
            // Formatted once at construction, so code 0 is sent as "0" and code 1 as "1".
            data = string.Format("{0}", code);
        }

        protected void call()
        {
            AndroidJavaClass unityPlayer = RalsaTro_AndroidJava.GetUnityPlayerClass();
            // Routes the result back to the GameObject named "RalsaTro". Renaming that object or its
            // onNativeAlertCallback method silently drops the result.
            unityPlayer.CallStatic("UnitySendMessage", "RalsaTro", "onNativeAlertCallback", this.data);
        }
    }

    private class NativeAlertClickCallback : NativeAlertCallback
    {
        public NativeAlertClickCallback(int code) : base("android.content.DialogInterface$OnClickListener", code)
        {
        }

        /// <summary>
        /// Java calls this by name through the proxy; the which argument is ignored, so the code
        /// fixed at construction is what identifies the button.
        /// </summary>
        void onClick(AndroidJavaObject dialog, int which)
        {
            call();
        }
    }

    private class NativeAlertCancelCallback : NativeAlertCallback
    {
        public NativeAlertCancelCallback(int code) : base("android.content.DialogInterface$OnCancelListener", code)
        {
        }

        /// <summary>
        /// Fires when the dialog is cancelled and reports code 0, the same code as the cancel
        /// button.
        /// </summary>
        void onCancel(AndroidJavaObject dialog)
        {
            call();
        }
    }

    private static void showNativeAlertOnUiThread()
    {
        string[] args = null;
        lock (((ICollection)m_NativeAlertQueue).SyncRoot)
        {
            // Each runnable removes exactly one entry, the one queued just before it was posted.
            args = m_NativeAlertQueue.Dequeue();
        }
        var title = args[0];
        var message = args[1];
        var cancelButton = args[2];
        var otherButton = args[3];
        // Builder.create returns an empty dialog; the title, message and buttons are then set on
        // the AlertDialog itself.
        AndroidJavaObject builder = new AndroidJavaObject("android.app.AlertDialog$Builder", GetCurrentActivity());
        AndroidJavaObject alert = builder.Call<AndroidJavaObject>("create");
        alert.Call("setTitle", title);
        alert.Call("setMessage", message);

        // With two buttons, cancelButton goes in the negative slot and reports 0 while otherButton
        // goes in the positive slot and reports 1; with one button, cancelButton takes the
        // positive slot and still reports 0.
        if (otherButton != null)
        {
            alert.Call("setButton", -2 /*DialogInterface.BUTTON_NEGATIVE*/, cancelButton, new NativeAlertClickCallback(0));
            alert.Call("setButton", -1 /*DialogInterface.BUTTON_POSITIVE*/, otherButton, new NativeAlertClickCallback(1));
        }
        else
        {
            alert.Call("setButton", -1 /*DialogInterface.BUTTON_POSITIVE*/, cancelButton, new NativeAlertClickCallback(0));
        }

        // With cancelable off, back-button and outside-touch dismissal are blocked, so a button
        // press is the usual way the dialog closes; the cancel listener still reports 0 if the
        // dialog is cancelled some other way.
        alert.Call("setCancelable", false);
        alert.Call("setOnCancelListener", new NativeAlertCancelCallback(0));
        alert.Call("show");
    }

    /// <summary>
    /// Each entry holds the message, the subject, the image path or null, and the three localized
    /// chooser titles.
    /// </summary>
    private static Queue<object[]> m_ShareSheetQueue = new Queue<object[]>();

    public static void ShowShareSheet(string title, string subject, byte[] encodedImage, string url)
    {
        AndroidJavaObject currentActivity = GetCurrentActivity();

        bool saveImageToFile = false;

        // Write file to Application's cache
        AndroidJavaObject cacheDir = currentActivity.Call<AndroidJavaObject>("getCacheDir");
        string imagePath = Path.Combine(cacheDir.Call<string>("getPath"), "images");
        // The file name is fixed, so each share overwrites the previous image.
        string imageFile = Path.Combine(imagePath, "screenshot_image.png");

        if (encodedImage != null)
        {
            // Write failures are swallowed and the share goes ahead without the image, since the
            // path is queued only when saveImageToFile is set.
            try
            {
                Directory.CreateDirectory(imagePath);
                File.WriteAllBytes(imageFile, encodedImage);

                saveImageToFile = true;
            }
            catch (SystemException)
            {
            }
        }

        string shareMessage = null;
        // Joins title and url with a space, so "Hi" and "u" give "Hi u"; either one alone is used
        // as it is, and when both are null no text is shared.
        if (title != null)
        {
            if (url == null)
                shareMessage = title;
            else
                shareMessage = title + " " + url;
        }
        else if (url != null)
        {
            shareMessage = url;
        }

        // The titles are indexed by showShareSheetOnUiThread: 0 for a plain share, 1 when an image
        // is attached, 2 for text only.
        object[] args = new object[] { shareMessage, subject, (saveImageToFile ? imageFile : null), new string[]
              {
                ScriptLocalization.System.SYS_SHARE_OTHER,
                ScriptLocalization.System.SYS_SHARE_IMAGE,
                ScriptLocalization.System.SYS_SHARE_TEXT,
              },
            };
        lock (((ICollection)m_ShareSheetQueue).SyncRoot)
        {
            m_ShareSheetQueue.Enqueue(args);
        }

        // The sheet is built on the UI thread from the queue entry added above.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(showShareSheetOnUiThread));
    }

    /// <summary>
    /// Produces the loader that NewAndroidJavaClass depends on, so it builds its classes with
    /// AndroidJavaClass directly.
    /// </summary>
    private static AndroidJavaObject getMainClassLoader()
    {
        AndroidJavaClass looperClass = new AndroidJavaClass("android.os.Looper");
        AndroidJavaObject mainLooper = looperClass.CallStatic<AndroidJavaObject>("getMainLooper");
        AndroidJavaObject mainThread = mainLooper.Call<AndroidJavaObject>("getThread");
        return mainThread.Call<AndroidJavaObject>("getContextClassLoader");
    }

    private static bool isAndroidJavaObjectNullPtrException(Exception e)
    {
        // Matched by exact message text; if the message differs, the nullable helpers rethrow
        // instead of returning null.
        return e.Message == "JNI: Init'd AndroidJavaObject with null ptr!";
    }

    private static void showShareSheetOnUiThread()
    {
        AndroidJavaObject currentActivity = GetCurrentActivity();
        object[] args = null;
        lock (((ICollection)m_ShareSheetQueue).SyncRoot)
        {
            args = m_ShareSheetQueue.Dequeue();
        }
        string shareMessage = (string)args[0];
        string shareSubject = (string)args[1];
        string shareImageFile = (string)args[2];
        string[] chooserTitles = (string[])args[3];
        string title = null;

        // Get FileProvider Authority from application's manifest
        string fileProviderAuthority = null;
        // The provider is looked up only when an image was saved; without one, the intent carries
        // text alone.
        if (shareImageFile != null)
        {
            fileProviderAuthority = getFileProviderAuthority();
        }
        title = chooserTitles[0];
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        string ACTION_SEND = intentClass.GetStatic<string>("ACTION_SEND");
        intentObject.Call<AndroidJavaObject>("setAction", ACTION_SEND);

        // If no matching provider is declared, the authority stays null and the image is left out
        // even though the file was written.
        if (fileProviderAuthority != null)
        {
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", shareImageFile);

            AndroidJavaClass FileProvider = NewAndroidJavaClass("android.support.v4.content.FileProvider");
            // Turns the cache file into a content URI under the provider's authority; the
            // read-permission flag added below lets the receiving app open it.
            AndroidJavaObject uri = FileProvider.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity, fileProviderAuthority, fileObject);
            AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
            string type = contentResolver.Call<string>("getType", uri);

            string EXTRA_STREAM = intentClass.GetStatic<string>("EXTRA_STREAM");
            int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");

            intentObject.Call<AndroidJavaObject>("setDataAndType", uri, type);
            intentObject.Call<AndroidJavaObject>("putExtra", EXTRA_STREAM, uri);
            intentObject.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);

            title = chooserTitles[1];
        }

        if (shareMessage != null)
        {
            string EXTRA_TEXT = intentClass.GetStatic<string>("EXTRA_TEXT");
            intentObject.Call<AndroidJavaObject>("putExtra", EXTRA_TEXT, shareMessage);
            // Title choice: image plus text keeps index 1, text only moves from index 0 to index
            // 2, image only stays at 1, and neither stays at 0.
            if (title == chooserTitles[0])
            {
                title = chooserTitles[2];
            }
        }

        if (shareSubject != null)
        {
            string EXTRA_SUBJECT = intentClass.GetStatic<string>("EXTRA_SUBJECT");
            intentObject.Call<AndroidJavaObject>("putExtra", EXTRA_SUBJECT, shareSubject);
        }

        // The chooser wraps the send intent so the user picks a target app under the chosen title.
        AndroidJavaObject jchooserIntent = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, title);
        currentActivity.Call("startActivity", jchooserIntent);
    }

    /// <summary>
    /// Scans the providers declared in this app's package for the support-library FileProvider
    /// class and returns the authority of the first match, or null if none matches or the lookup
    /// throws AndroidJavaException.
    /// </summary>
    private static string getFileProviderAuthority()
    {
        string fileProviderAuthority = null;

        var activity = GetCurrentActivity();
        var packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        var packageName = activity.Call<AndroidJavaObject>("getPackageName");
        var flags = new AndroidJavaClass("android.content.pm.PackageManager").GetStatic<int>("GET_PROVIDERS");
        try
        {
            var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, flags);
            // The providers array is null when no providers are declared; then none is found.
            foreach (var provider in packageInfo.Get<AndroidJavaObject[]>("providers") ?? new AndroidJavaObject[0])
            {
                string name = provider.Get<string>("name");
                if (name == "android.support.v4.content.FileProvider")
                {
                    fileProviderAuthority = provider.Get<string>("authority");
                    break;
                }
            }
        }
        catch (AndroidJavaException)
        {
        }

        return fileProviderAuthority;
    }
}
}
