// Stand-ins for Stan's Assets native plug-ins (share, camera/gallery, notifications, popups, store
// review, licence result types). There is no phone here: each prints one line saying what a user
// would have seen.
using System;
using System.IO;
using UnityEngine;

namespace SA.Common.Pattern
{
	/// <summary>A component made on first use, on an object kept across scene loads.</summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}
	}
}

namespace SA.IOSNative.StoreKit
{
	public static class SK_StoreReviewController
	{
		public static bool IsAvaliable => true;
		public static void RequestReview() => Console.WriteLine("[store] review asked");
	}
}

public enum AN_LicenseStatusCode { Licensed, NotLicensed, Error }
public enum AN_LicenseErrorCode { None }

/// <summary>The licence check's result type; the app never starts a licence check.</summary>
public class AN_LicenseRequestResult
{
	public AN_LicenseStatusCode Status { get; } = AN_LicenseStatusCode.NotLicensed;
	public AN_LicenseErrorCode Error { get; }
}

public static class AndroidMessage
{
	public static void Create(string title, string message) => Console.WriteLine("[popup] " + title + ": " + message + " [OK]");
}

public class MNPopup
{
	readonly string title, message;
	string buttons = "";
	public MNPopup(string title, string message) { this.title = title; this.message = message; }
	public void AddAction(string title, Action callback) => buttons += " [" + title + "]";
	public void Show() => Console.WriteLine("[popup] " + title + ": " + message + buttons);
}

public static class UM_ShareUtility
{
	static int shared;
	public static void ShareMedia(string caption, string message) =>
		Console.WriteLine("[share] text:\n" + (string.IsNullOrEmpty(caption) ? "" : caption + "\n") + message);
	public static void ShareMedia(string caption, Texture2D texture)
	{
		string path = Path.Combine(Application.persistentDataPath, "shared-" + (++shared) + ".png");
		File.WriteAllBytes(path, texture.EncodeToPNG());
		Console.WriteLine("[share] text:\n" + caption);
		Console.WriteLine("[share] image " + path + " " + texture.width + "x" + texture.height);
	}
}

public class UM_ImagePickResult
{
	public bool IsSucceeded => image != null;
	public Texture2D image { get; }
	public UM_ImagePickResult(Texture2D image) { this.image = image; }
}

/// <summary>The camera and the photo gallery: hand back the PNG file named by UM_CAMERA_IMAGE, or a cancelled pick.</summary>
public class UM_Camera : SA.Common.Pattern.Singleton<UM_Camera>
{
	public event Action<UM_ImagePickResult> OnImagePicked;
	public void GetImageFromCamera() => Pick("camera");
	public void GetImageFromGallery() => Pick("gallery");
	void Pick(string source)
	{
		string file = Environment.GetEnvironmentVariable("UM_CAMERA_IMAGE");
		Texture2D tex = null;
		if (!string.IsNullOrEmpty(file) && File.Exists(file))
		{
			tex = new Texture2D(1, 1);
			if (!tex.LoadImage(File.ReadAllBytes(file))) tex = null;
		}
		Console.WriteLine("[" + source + "] " + (tex != null ? "picked " + file : "cancelled"));
		OnImagePicked?.Invoke(new UM_ImagePickResult(tex));
	}
}

public class ISN_LocalNotificationsController : SA.Common.Pattern.Singleton<ISN_LocalNotificationsController>
{
	static string PermissionFile => Path.Combine(Application.persistentDataPath, "notification-permission");
	/// <summary>What the user allowed: nothing until asked; once asked, badge (1) and alert (4).</summary>
	public static int AllowedNotificationsType => File.Exists(PermissionFile) ? 1 | 4 : 0;
	public void RequestNotificationPermissions()
	{
		File.WriteAllText(PermissionFile, "badge alert");
		Console.WriteLine("[notifications] permission asked: badge and alert allowed");
	}
	public void ApplicationIconBadgeNumber(int badges) =>
		Console.WriteLine("[notifications] badge " + (badges < 0 ? "cleared" : badges.ToString()));
}

public class ISN_LocalNotification
{
	readonly DateTime date;
	readonly string message;
	int badges = -1;
	public ISN_LocalNotification(DateTime time, string message, bool useSound) { date = time; this.message = message; }
	public void SetBadgesNumber(int badges) => this.badges = badges;
	public void Schedule() =>
		Console.WriteLine("[notifications] scheduled " + date.ToString("yyyy-MM-dd HH:mm") + " \"" + message + "\"" + (badges >= 0 ? " badge " + badges : ""));
}
