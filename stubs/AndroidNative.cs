// Stand-in for the Android native plug-in: Google Play sign-in, Play Games achievements and
// leaderboards, saved games, in-app billing (answers unpaid; only tests set PurchaseHook),
// purchase signature check, notifications, cloud messages, immersive mode and social sharing.
// State lives in memory; what a player would see is printed with a tag.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SA_Singleton<T> where T : class, new()
{
	static T _instance;
	public static T Instance { get { if (_instance == null) _instance = new T(); return _instance; } }
	public static T instance { get { return Instance; } }
}

// ---- sign-in and Play Games ----
public class GooglePlayResult { public bool IsSucceeded; }
public class GooglePlayConnectionResult { public bool IsSuccess; }
public class GooglePlayerTemplate { public string playerId; public string name; }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action ActionPlayerConnected;
#pragma warning disable CS0067
	public static event Action ActionPlayerDisconnected;
#pragma warning restore CS0067

	public bool IsConnected { get; private set; }

	/// <summary>
	/// Sign-in here finishes at once and always succeeds, and the player is named after the
	/// operating-system user. Real Google Play sign-in can wait on the player or fail.
	/// </summary>
	public void Connect()
	{
		string user = Environment.UserName;
		if (string.IsNullOrEmpty(user)) user = "local";
		GooglePlayerTemplate player = new GooglePlayerTemplate { playerId = "player-" + user, name = user };
		GooglePlayManager.Instance.player = player;
		IsConnected = true;
		Console.WriteLine("[play-games] connected " + player.playerId);
		ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
		ActionPlayerConnected?.Invoke();
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;

	public GooglePlayerTemplate player;
	public HashSet<string> Achievements = new HashSet<string>();
	public Dictionary<string, long> Scores = new Dictionary<string, long>();

	public void UnlockAchievementById(string id)
	{
		Achievements.Add(id);
		Console.WriteLine("[play-games] achievement " + id);
	}

	public void SubmitScoreById(string id, long score)
	{
		long best;
		// Only a higher score replaces the stored one here. Play Games leaderboards can also be
		// set up so that lower scores rank better.
		if (!Scores.TryGetValue(id, out best) || score > best) Scores[id] = score;
		Console.WriteLine("[play-games] score " + id + " " + score);
	}

	public void ShowLeaderBoardsUI() { Console.WriteLine("[play-games] leaderboards UI"); }
	public void ShowAchievementsUI() { Console.WriteLine("[play-games] achievements UI"); }
	public void ResetLeaderBoard(string id) { Scores.Remove(id); }
	public void ResetAllAchievements() { Achievements.Clear(); }
	public void LoadAchievements() { ActionAchievementsLoaded?.Invoke(new GooglePlayResult { IsSucceeded = true }); }
}

// ---- saved games ----
public class GP_SnapshotMeta
{
	public string Title;
	public string Description;
	public long LastModifiedTimestamp;
	public long PlayedTime;
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta = new GP_SnapshotMeta();
	public string stringData;
}

public class GP_SpanshotLoadResult : GooglePlayResult { public GP_Snapshot Snapshot; }

public class GP_SnapshotConflict
{
	public GP_Snapshot Snapshot;
	public GP_Snapshot ConflictingSnapshot;

	public void Resolve(GP_Snapshot chosen)
	{
		string name = Snapshot.meta.Title;
		GooglePlaySavedGamesManager.Instance.Snapshots[name] = chosen;
		Console.WriteLine("[play-games] resolved " + name + " " + (chosen == Snapshot ? "local" : "remote"));
	}
}

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SnapshotConflict> ActionConflict;

	public Dictionary<string, GP_Snapshot> Snapshots = new Dictionary<string, GP_Snapshot>();

	public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
	{
		Console.WriteLine("[play-games] saved games UI " + title);
	}

	/// <summary>
	/// The cover image is ignored in this stub, while Play Games saved games store a cover image
	/// with the snapshot.
	/// </summary>
	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string data, long playedTime)
	{
		GP_Snapshot snapshot = new GP_Snapshot { stringData = data };
		snapshot.meta.Title = name;
		snapshot.meta.Description = description;
		snapshot.meta.PlayedTime = playedTime;
		snapshot.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		GP_Snapshot stored;
		if (Snapshots.TryGetValue(name, out stored) && stored.meta.LastModifiedTimestamp > snapshot.meta.LastModifiedTimestamp)
		{
			Console.WriteLine("[play-games] conflict " + name);
			ActionConflict?.Invoke(new GP_SnapshotConflict { Snapshot = snapshot, ConflictingSnapshot = stored });
			return;
		}
		Snapshots[name] = snapshot;
		Console.WriteLine("[play-games] saved " + name);
		ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult { IsSucceeded = true, Snapshot = snapshot });
	}

	public void LoadSpanshotByName(string name)
	{
		GP_Snapshot snapshot;
		bool found = Snapshots.TryGetValue(name, out snapshot);
		Console.WriteLine("[play-games] " + (found ? "loaded " : "no save ") + name);
		ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult { IsSucceeded = found, Snapshot = snapshot });
	}
}

// ---- billing ----
public class GooglePurchaseTemplate
{
	public string SKU;
	public string developerPayload;
	public string originalJson;
	public string signature;
}

public class BillingResult
{
	public bool isSuccess;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInventory { public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>(); }

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	public Func<string, GooglePurchaseTemplate> PurchaseHook;
	public AndroidInventory Inventory = new AndroidInventory();

	public void LoadStore() { ActionBillingSetupFinished?.Invoke(new BillingResult { isSuccess = true }); }

	public void RetrieveProducDetails() { ActionRetrieveProducsFinished?.Invoke(new BillingResult { isSuccess = true }); }

	public void Purchase(string sku, string payload)
	{
		GooglePurchaseTemplate purchase = PurchaseHook == null ? null : PurchaseHook(sku);
		if (purchase == null)
		{
			Console.WriteLine("[billing] purchase " + sku + " refused");
			ActionProductPurchased?.Invoke(new BillingResult { isSuccess = false });
			return;
		}
		if (purchase.developerPayload == null) purchase.developerPayload = payload;
		Inventory.Purchases.Add(purchase);
		Console.WriteLine("[billing] purchased " + sku);
		ActionProductPurchased?.Invoke(new BillingResult { isSuccess = true, purchase = purchase });
	}

	public void Consume(string sku)
	{
		Inventory.Purchases.RemoveAll(p => p.SKU == sku);
		Console.WriteLine("[billing] consumed " + sku);
	}
}

public class AndroidNativeSettings : SA_Singleton<AndroidNativeSettings>
{
	public string base64EncodedPublicKey = string.Empty;
}

// RSA-SHA1 PKCS#1 v1.5 check of a purchase's JSON; the key is a base64 X.509 SubjectPublicKeyInfo.
public class GoogleSignatureVerify
{
	string publicKey;

	public GoogleSignatureVerify(string base64PublicKey) { publicKey = base64PublicKey; }

	public bool Verify(string json, string base64Signature)
	{
		if (string.IsNullOrEmpty(publicKey) || json == null || string.IsNullOrEmpty(base64Signature)) return false;
		try
		{
			using (RSA rsa = RSA.Create())
			{
				rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
				return rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(base64Signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
			}
		}
		catch (Exception) { return false; }
	}
}

// ---- device, notifications, social ----
public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
	public void ShowNotificationPoup(string title, string message) { Console.WriteLine("[notification] " + title + ": " + message); }
}

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
	public bool IsRegistered { get; private set; }
	public void RgisterDevice() { IsRegistered = true; }
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
	public bool IsEnabled { get; private set; }
	public void EnableImmersiveMode() { IsEnabled = true; }
}

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, Texture2D texture)
	{
		Console.WriteLine("[share] " + caption + ": " + OneLine(message) + (texture != null ? " [" + texture.name + "]" : ""));
	}

	public static void SendMail(string caption, string message, string subject, string recipients)
	{
		Console.WriteLine("[share] mail " + recipients + " " + subject + ": " + OneLine(message));
	}

	static string OneLine(string text) { return text == null ? "" : text.Replace("\r", "").Replace('\n', ' ').Trim(); }
}
