// Stand-in for the maker's SDK (TechMgr): the OG helpers (platform flags, keys, utilities, shake, knife trail, alert and geo-IP types).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public delegate void OnAlertDismissedDelegate(int buttonIndex);

// Which platform the app runs on: set by the host.
public static class OGPlatform {
    public static bool IsAndroid;
    public static bool IsIOS;
    public static bool IsEditor;
}

public static class OGKey {
    // Store products off Android are named "<Sku>_<product>".
    public static string Sku = "com.example.knives";
}

public static class OGTechUtil {
    // "5,10,20" -> {5, 10, 20}; blanks are skipped.
    public static int[] ConvertStringtoIntArray(string text) {
        var list = new List<int>();
        foreach (string part in (text ?? string.Empty).Split(',')) {
            if (part.Trim().Length > 0) {
                list.Add(int.Parse(part.Trim(), CultureInfo.InvariantCulture));
            }
        }
        return list.ToArray();
    }
}

public class OGAnimation : Singleton<OGAnimation> {
    // Shakes obj around where it is for time seconds by up to value world units, fading out.
    public void Shake(GameObject obj, float value, float time) {
        StartCoroutine(ShakeIE(obj, value, time));
    }

    // Only the shake's own offset is undone each frame, so moves made meanwhile are kept and it
    // ends where the object would be without it. No random draw: the game's seeded Random stays as it is.
    IEnumerator ShakeIE(GameObject obj, float value, float time) {
        Vector3 offset = Vector3.zero;
        for (float t = 0f; t < time && obj != null; t += Time.deltaTime) {
            float amount = value * (1f - t / time);
            Vector3 next = new Vector3(Mathf.Sin(t * 97f) * amount, Mathf.Cos(t * 71f) * amount, 0f);
            obj.transform.position += next - offset;
            offset = next;
            yield return null;
        }
        if (obj != null) {
            obj.transform.position -= offset;
        }
    }
}

// The flying knife's trail: recent positions kept as ghosts while enabled (nothing is drawn here).
public class GhostSprites : MonoBehaviour {
    const int trailSize = 5;
    const float spawnInterval = 0.02f;
    List<Vector3> ghosts;
    float sinceLastGhost;

    void Awake() {
        // Each knife its own trail, also for copies of a prefab.
        ghosts = new List<Vector3>();
    }

    void Update() {
        sinceLastGhost += Time.deltaTime;
        if (sinceLastGhost < spawnInterval) {
            return;
        }
        sinceLastGhost = 0f;
        ghosts.Add(transform.position);
        if (ghosts.Count > trailSize) {
            ghosts.RemoveAt(0);
        }
    }

    void OnDisable() {
        ghosts?.Clear();
        sinceLastGhost = 0f;
    }
}

public class GeoipData {
    // The country's names; the game reads none of them.
    public class Names { }
}
