/*
 * Two seconds after the first scene loads, every file under a Unity folder is overwritten with one
 * fixed JSON document that switches analytics, connect and performance settings off. Two folders
 * are searched: one inside the persistent data path and one beside it. A log then reports whether
 * any file was written, and any exception is logged as an error rather than thrown.
 */
using System; using System.IO; using System.Threading.Tasks; using UnityEngine;
public static class ClearUnityAnalyticsOnBuild {
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static async void InitializeAndKillDelayed() { await Task.Delay(2000); KillAnalyticsCache(); }
    private static void KillAnalyticsCache() {
        try {
            string persistentPath = Application.persistentDataPath; if (string.IsNullOrEmpty(persistentPath)) return;
            string[] searchDirs = { Path.Combine(persistentPath, "Unity"), Path.Combine(Directory.GetParent(persistentPath)?.FullName ?? "", "Unity") };
            string cleanConfigJson = "{\"analytics\":{\"enabled\":false},\"connect\":{\"limit_user_tracking\":true,\"player_opted_out\":true,\"enabled\":false},\"performance\":{\"enabled\":false},\"dynamic\":{\"coreBusinessMetrics\":{\"enabled\":false,\"timeToWaitForUserInfoS\":60},\"analytics\":{\"shouldCollectAutomation\":false,\"timeToWaitForUserInfoS\":60}}}";
            bool fileModified = false;
            foreach (string entryDir in searchDirs) {
                if (Directory.Exists(entryDir)) {
                    // The search includes nested folders and never checks file names, so every
                    // file found gets the same content.
                    foreach (string filePath in Directory.GetFiles(entryDir, "*", SearchOption.AllDirectories)) {
                        // FileMode.Create empties an existing file before writing.
                        // FileShare.ReadWrite lets other handles keep the file open while it is
                        // rewritten.
                        using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)) { using (StreamWriter writer = new StreamWriter(fs)) { writer.Write(cleanConfigJson); } }
                        fileModified = true;
                    }
                }
            }
            if (fileModified) Debug.Log("<color=cyan>[Analytics] 캐시 파일을 발견하여 FALSE 구조로 강제 덮어쓰기 성공했습니다!</color>");
            else Debug.LogWarning("[Analytics] 폴더나 파일을 찾지 못해 대기 중입니다. 파일 경로를 다시 확인해 주세요.");
        } catch (Exception ex) { Debug.LogError("[Analytics] 강제 오버라이트 실패 (엔진 잠금 우려): " + ex.Message); }
    }
}
