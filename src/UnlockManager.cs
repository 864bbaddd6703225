/*
 * Tracks which ColouringManager.PictureId values are unlocked, keeping an in-memory map mirrored
 * to PlayerPrefs as one integer key per id. Awake loads the saved flag for every enum value and
 * then unlocks the first entry of unlockProgression, after which Start unlocks every id in the
 * map. Unlock updates the map and PlayerPrefs together. The progression array decides which
 * picture opens next and which was opened last, and the room lookup maps picture ids onto scenes
 * by numeric range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UnlockManager : TypedSingleton<UnlockManager>
{
    /// <summary>
    /// Awake seeds one entry per enum value; ids never added read as locked through IsUnlocked.
    /// </summary>
    private Dictionary<int, bool> unlockStatus;
    
    public ColouringManager.PictureId[] unlockProgression; // where do we list the complete list? Needed for iterating through list of unlocks.
    
    private ColouringManager.PictureId lastOpenedUnlock;

    /// <summary>
    /// Named unlocks, keyed by the PictureId whose unlock opens them.
    /// </summary>
    public enum Unlockable
    {
        /// <summary>
        /// ColourMixin shares Door's value, so IsUnlocked(ColourMixin) reads the Door entry.
        /// </summary>
        ColourMixin = (int)ColouringManager.PictureId.Door,
    }

    private void UnlockDefaultItems()
    {
        // Requires unlockProgression to hold at least one entry; an empty array throws here during
        // Awake.
        Unlock((int)unlockProgression[0]);
    }

	void Awake ()
	{
        unlockStatus = new Dictionary<int, bool>();

		foreach (ColouringManager.PictureId id in Enum.GetValues(typeof(ColouringManager.PictureId)))
		{
            unlockStatus[(int)id] = GetUnlockFromPlayerPrefs((int)id);
		}

        UnlockDefaultItems();
	}

	void Start()
	{
        // Unlocks every id in the map and writes each to PlayerPrefs, so after Start all enum
        // entries read as unlocked whatever was saved.
        UnlockAll();
	}

	void OnApplicationPause(bool pauseValue)
	{
	}

    public bool IsUnlocked(int unlockId)
    {
        if (unlockStatus.ContainsKey(unlockId))
        {
            return unlockStatus[unlockId];
        }
        return false;
    }

    public bool IsUnlocked(Unlockable unlockable)
    {
        return IsUnlocked((int)unlockable);
    }

    public void Unlock(int id)
    {
        unlockStatus[id] = true;
        SetUnlockInPlayerPrefs(id);
    }

    /// <summary>
    /// Returns true only when this call newly unlocked the next entry. With progression [A, B, C],
    /// passing A unlocks B; if B was already open it returns false. An id not in the array gives
    /// IndexOf -1, so the first entry is unlocked.
    /// </summary>
    public bool UnlockNextItemAfterThisOne(ColouringManager.PictureId id)
    {
        int thisIndex = Array.IndexOf(unlockProgression, id);
        int nextIndex = thisIndex + 1;
        if (nextIndex < unlockProgression.Length)
        {
            ColouringManager.PictureId nextIdEnum = unlockProgression[nextIndex];
            bool idIsUnlocked = IsUnlocked((int)nextIdEnum);
            Unlock((int)nextIdEnum);
            return !idIsUnlocked;
        }
        return false;
    }

    /// <summary>
    /// Scans from index 1 and returns the entry before the first locked one; with [A, B, C] where
    /// only C is locked, B is returned. Index 0 is never tested, and if all are unlocked
    /// GameComplete is returned.
    /// </summary>
    public int GetLastOpenUnlockInProgression()
    {
        for (int i = 1; i < unlockProgression.Length; ++i)
        {
            if (!(IsUnlocked((int) unlockProgression[i])))
            {
                return (int) unlockProgression[i - 1];
            }
        }
        return (int)ColouringManager.PictureId.GameComplete; // Not sure what to return here... but the last door should be open, so should never get here
    }
    
    public DorteroSceneManager.SceneId GetLastOpenRoomInProgression()
    {
        int lastOpenPictureId = GetLastOpenUnlockInProgression();
        return GetRoomFromPictureId(lastOpenPictureId);
    }

    public DorteroSceneManager.SceneId GetRoomFromPictureId(int pictureId)
    {
        // Ranges: below 100 gives Playroom, 100 to 199 DressingRoom, 200 to 205 Lab, anything else
        // Garden; for example 150 maps to DressingRoom.
        if (pictureId < 100)
        {
            return DorteroSceneManager.SceneId.Playroom;
        }
        if (pictureId < 200)
        {
            return DorteroSceneManager.SceneId.DressingRoom;
        }
        if (pictureId <= 205)
        {
            return DorteroSceneManager.SceneId.Lab;
        }
        return DorteroSceneManager.SceneId.Garden;
    }
	
	private void UnlockAll()
	{
        // The keys are copied first because Unlock writes into unlockStatus during the loop, which
        // can invalidate an enumerator over the live key collection.
        List<int> keys = new List<int>(unlockStatus.Keys);
        foreach (int key in keys)
        {
            Unlock(key);
        }
	}

	private void ResetAll()
	{
        // Clears every PlayerPrefs key, not only unlock keys, and recursively deletes the picture
        // folder before rebuilding the map as all locked.
        PlayerPrefs.DeleteAll();
        if (Directory.Exists(ColouringManager.GetPictureFolderPath()))
        {
            Directory.Delete(ColouringManager.GetPictureFolderPath(), true);
        }
        
        unlockStatus = new Dictionary<int, bool>();
        foreach (ColouringManager.PictureId id in Enum.GetValues(typeof(ColouringManager.PictureId)))
		{
            unlockStatus[(int)id] = false;
		}
        UnlockDefaultItems();
	}
    
    private string GetUnlockPlayerPrefsKey(int unlockId)
    {
        // The key is "Unlock_" plus the enum name, e.g. "Unlock_Door"; an int outside the enum
        // formats as its digits.
        return "Unlock_" + ((ColouringManager.PictureId)unlockId).ToString();
    }

    private void SetUnlockInPlayerPrefs(int unlockId)
    {
        string key = GetUnlockPlayerPrefsKey(unlockId);
        PlayerPrefs.SetInt(key, 1);
    }

    private bool GetUnlockFromPlayerPrefs(int unlockId)
    {
        string key = GetUnlockPlayerPrefsKey(unlockId);
        // GetInt returns 0 for a missing key, so ids that were never saved read as locked.
        int unlocked = PlayerPrefs.GetInt(key);
        return unlocked != 0;
    }

    public int[] GetUnlockProgression()
    {
        // Builds a new int array, so callers cannot alter unlockProgression through the result.
        int[] unlockIds = new int[unlockProgression.Length];
        for (int i = 0; i < unlockProgression.Length; ++i)
        {
            unlockIds[i] = (int)unlockProgression[i];
        }
        return unlockIds;
    }
}
